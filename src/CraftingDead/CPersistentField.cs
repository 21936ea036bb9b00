/*
 * Keeps a value in memory and mirrors it to player preferences under a fixed key. The constructor
 * loads the value once through the given load function, falling back to the default. After that,
 * reads come only from the cached field. Every write through Value or Set updates the field and
 * calls the save function at once. The sealed subclasses only bind the CPlayerPrefsX getter and
 * setter for their type.
 */
using System;
using UnityEngine;
using SolvoTix;

namespace CraftingDead {

	/// <summary>
	/// Persistentni pole. Vse co se zapise sem se prezapise do playerPrefs.
	/// <para/>
	/// Priklad pouziti je treba hudba/zvuk zapnuty/vypnuty, pripadne dalsi veci co se musi pamatovat vzdycky i kdyz hra da exit
	/// </summary>
	public abstract class CPersistentField<T> {
		private readonly string prefsName;
		private readonly Func<string, T, bool> saveFunc;
		private T value;
		
		protected CPersistentField(string prefsName, Func<string, T, T> pLoadFunc, Func<string, T, bool> pSaveFunc, T pDefaultValue = default(T)) {
			this.prefsName = prefsName;
			saveFunc = pSaveFunc;
			// With a null load function the field stays default(T), not pDefaultValue.
			if (pLoadFunc != null) value = pLoadFunc(this.prefsName, pDefaultValue);
		}

		public T Value {
			get {
				return value;
			}
			set {
				this.value = value;
				// The save function's bool result is ignored, and a null save function throws
				// NullReferenceException here.
				saveFunc.Invoke(prefsName, value);
			}
		}

		/// <summary>
		/// Converting a null field throws NullReferenceException.
		/// </summary>
		public static implicit operator T(CPersistentField<T> pField){
			return pField.Value;
		}
		
		public T Get () {
			return value;
		}
		
		public void Set (T pValue) {
			value = pValue;
			saveFunc(prefsName, pValue);
		}
	}
	
	public sealed class CPersistentInt : CPersistentField<int> {
		/// <summary>
		/// The delegates are static, so all instances of a subclass share one pair of prefs
		/// accessors.
		/// </summary>
		private static Func<string, int, int> loadFunc = CPlayerPrefsX.GetInt;
		private static Func<string, int, bool> saveFunc = CPlayerPrefsX.SetInt;

		public CPersistentInt (string prefsName, int defaultValue = default(int)) : base(prefsName, loadFunc, saveFunc, defaultValue) {
		}
	}
	
	public sealed class CPersistentBool : CPersistentField<bool> {
		private static Func<string, bool, bool> loadFunc = CPlayerPrefsX.GetBool;
		private static Func<string, bool, bool> saveFunc = CPlayerPrefsX.SetBool;
		
		public CPersistentBool (string prefsName, bool defaultValue = default(bool)) : base(prefsName, loadFunc, saveFunc, defaultValue) {
		}
	}
	
	public sealed class CPersistentString : CPersistentField<string> {
		private static Func<string, string, string> loadFunc = CPlayerPrefsX.GetString;
		private static Func<string, string, bool> saveFunc = CPlayerPrefsX.SetString;
		
		/// <summary>
		/// Strings default to the empty string instead of null.
		/// </summary>
		public CPersistentString (string prefsName, string defaultValue = "") : base(prefsName, loadFunc, saveFunc, defaultValue) {
		}
	}
	
	public sealed class CPersistentFloat : CPersistentField<float> {
		private static Func<string, float, float> loadFunc = CPlayerPrefsX.GetFloat;
		private static Func<string, float, bool> saveFunc = CPlayerPrefsX.SetFloat;
		
		public CPersistentFloat (string prefsName, float defaultValue = default(float)) : base(prefsName, loadFunc, saveFunc, defaultValue) {
		}
	}
	
	public sealed class CPersistentVector3 : CPersistentField<Vector3> {
		private static Func<string, Vector3, Vector3> loadFunc = CPlayerPrefsX.GetVector3;
		private static Func<string, Vector3, bool> saveFunc = CPlayerPrefsX.SetVector3;
		
		/// <summary>
		/// Without a given default, the vector falls back to CVector3.zero.
		/// </summary>
		public CPersistentVector3 (string prefsName) : this(prefsName, CVector3.zero) {
		}
		
		public CPersistentVector3 (string prefsName, Vector3 defaultValue) : base(prefsName, loadFunc, saveFunc, defaultValue) {
		}
	}

}
