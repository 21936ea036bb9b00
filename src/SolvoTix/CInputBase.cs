/*
 * Manages key bindings: inputData holds button, two-key axis and named Unity axis bindings keyed
 * by int ids, loaded from Config/Input.json under Application.dataPath. Init reads that file. When
 * it is missing or unreadable, defaults are built through the subclass's
 * SetupDefaults(EInputType), which calls AddButton, AddAxis and AddUnityAxis, and are written out.
 * Queries such as GetKey look up the id and pass the bound KeyCode to Unity's Input. Edits change
 * inputData in place. SaveChanges writes them and takes a new snapshot, and DiscardSettings
 * returns to the snapshot in defaultSettings.
 */
namespace SolvoTix
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;

    public abstract class CInputBase<TInputData, TSerializer>
        where TInputData : CInputData, new() where TSerializer : CInputDataSerializer, new()
    {
        /// <summary>
        /// Snapshot of the last loaded or saved settings, restored by DiscardSettings.
        /// </summary>
        private TInputData defaultSettings;
        protected enum EInputType
        {
            Buttons,
            Axis,
            UnityAxis
        }

        private const string settingsFileName = "Input.json";

        public abstract float GetMinSensitivity();
        public abstract float GetMaxSensitivity();

        protected abstract void SetupDefaults(EInputType pType);
        /// <summary>
        /// Until Init loads or builds bindings, lookups go to this fresh instance, whose CInputData
        /// tables start empty.
        /// </summary>
        protected TInputData inputData = Activator.CreateInstance<TInputData>();

        public float MouseSensitivity
        {
            get
            {
                return inputData.MouseSensitivity;
            }
        }

        public bool MouseInvert
        {
            get
            {
                return inputData.MouseInvert;
            }
        }

        public void Init()
        {
            LoadData();
        }

        protected CInputBase()
        {
        }

        public bool GetKeyAny(int pKeyId)
        {
            var keyCodeNullable = HaveBinding(pKeyId);

            if (keyCodeNullable != null)
            {
                var keyCode = keyCodeNullable.Value;
                // True while the key is held, or in the frame it goes down or comes up.
                if (Input.GetKey(keyCode) || Input.GetKeyDown(keyCode) || Input.GetKeyUp(keyCode))
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        public bool GetKey(int pKeyId)
        {
            var keyCodeNullable = HaveBinding(pKeyId);

            return keyCodeNullable != null && Input.GetKey(keyCodeNullable.Value);
        }

        public bool GetKeyDown(int pKeyId)
        {
            var keyCodeNullable = HaveBinding(pKeyId);

            return keyCodeNullable != null && Input.GetKeyDown(keyCodeNullable.Value);
        }

        public bool GetKeyUp(int pKeyId)
        {
            var keyCodeNullable = HaveBinding(pKeyId);

            return keyCodeNullable != null && Input.GetKeyUp(keyCodeNullable.Value);
        }

        public float GetAxisRaw(int pAxis)
        {
            // Two-key axes are checked before Unity axes, so an id present in both tables uses the
            // keys.
            if (inputData.Axis.TryGetValue(pAxis, out var key))
            {
                var result = 0f;
                if (Input.GetKey(inputData.Axis[pAxis].Positive))
                {
                    result = 1f;
                }

                // Checked after the positive key, so with both keys held the result is -1, not 0.
                if (Input.GetKey(inputData.Axis[pAxis].Negative))
                {
                    result = -1f;
                }

                return result;
            }
            else if (inputData.UnityAxis.TryGetValue(pAxis, out var unityAxis))
            {
                return Input.GetAxisRaw(unityAxis);
            }

            // Ids found in neither table log an error and read as 0.
            Debug.LogError($"Axis s id {pAxis} není definována v Input Manageru");
            return 0f;
        }

        public void SetupDefaults()
        {
            // Replaces inputData with a new instance, so any value the subclass's SetupDefaults
            // does not set keeps what TInputData's constructor gives it.
            inputData = Activator.CreateInstance<TInputData>();
            // Calls the abstract overload once per EInputType value, casting 0, 1 and 2 to
            // Buttons, Axis and UnityAxis, then writes the result to the file.
            for (var i = 0; i < Enum.GetNames(typeof(EInputType)).Length; i++)
            {
                SetupDefaults((EInputType)i);
            }

            SaveData();
        }

        public void SaveChanges()
        {
            // The file is written first and the snapshot taken after, so a later DiscardSettings
            // returns to what was saved.
            SaveData();
            SaveDefaults();
        }

        public void DiscardSettings()
        {
            // The snapshot becomes the live data and is then cloned again, so later edits do not
            // reach the new snapshot.
            inputData = defaultSettings;
            SaveDefaults();
        }

        public void SetMouseInvert(bool pState)
        {
            inputData.MouseInvert = pState;
        }

        public void SetMouseSensitivity(float pValue)
        {
            // Out-of-range values are clamped to the subclass's limits, not rejected.
            inputData.MouseSensitivity = Mathf.Clamp(pValue, GetMinSensitivity(), GetMaxSensitivity());
        }

        public KeyCode GetKeyCode(int pKeyId)
        {
            if (inputData.Buttons.TryGetValue(pKeyId, out var value))
            {
                return value;
            }

            // On a miss TryGetValue leaves value at its default, KeyCode.None, which is returned
            // without a log.
            return value;
        }

        public KeyCode GetKeyCode(int pKeyId, bool pPositive)
        {
            if (inputData.Axis.TryGetValue(pKeyId, out var value))
            {
                return pPositive ? value.Positive : value.Negative;
            }

            return KeyCode.None;
        }

        public void ChangeButtonKey(int pButton, KeyCode pKeyCode)
        {
            if (inputData.Buttons.ContainsKey(pButton))
            {
                // Any other button or axis side already using this key is set to None first, so
                // the key ends up bound in one place.
                FlushKey(pKeyCode);
                inputData.Buttons[pButton] = pKeyCode;
            }
            else
            {
                // Called only for its error log when the id is not registered; nothing is added.
                HaveBinding(pButton);
            }
        }

        public void ChangeAxis(int pId, KeyCode? pPositiveKeyCode, KeyCode? pNegativeKeyCode)
        {
            // value is the stored CInputAxis object, so assigning its fields changes the binding
            // directly. A null key leaves that side as it is.
            if (inputData.Axis.TryGetValue(pId, out var value))
            {
                if (pPositiveKeyCode != null)
                {
                    FlushKey(pPositiveKeyCode.Value);
                    value.Positive = pPositiveKeyCode.Value;
                }

                if (pNegativeKeyCode != null)
                {
                    FlushKey(pNegativeKeyCode.Value);
                    value.Negative = pNegativeKeyCode.Value;
                }
            }
            else
            {
                Debug.LogWarning($"Axis s id {pId} neexistuje");
            }
        }

        public bool LockCursor
        {
            get
            {
                return Cursor.lockState == CursorLockMode.Locked;
            }

            set
            {
                // Visibility is set on every assignment; lockState is written only when it
                // differs.
                Cursor.visible = !value;

                if (Cursor.lockState == (value ? CursorLockMode.Locked : CursorLockMode.None))
                {
                    return;
                }

                Cursor.lockState = value ? CursorLockMode.Locked : CursorLockMode.None;
            }
        }

        private string GetPathToConfigFile()
        {
            string path = null;
            path = Path.Combine(Application.dataPath, "Config");
            // Creates the Config folder on first use so that the later write has a directory.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return Path.Combine(path, settingsFileName);
        }

        private void LoadData()
        {
            var filePath = GetPathToConfigFile();
            if (File.Exists(filePath))
            {
                var json = File.ReadAllText(filePath);
                // JsonUtility fills the serializer's arrays, which are then turned into
                // dictionaries.
                var helper = JsonUtility.FromJson<TSerializer>(json);
                if (helper == null)
                {
                    Debug.LogError("Nepodařilo se načíst config");
                    SetupDefaults();
                    return;
                }

                // Each table is rebuilt from scratch; Dictionary.Add throws if the file lists the
                // same id twice in one array.
                inputData.Buttons = new Dictionary<int, KeyCode>(new IntDictionaryComparer());
                for (var i = 0; i < helper.Buttons.Length; i++)
                {
                    inputData.Buttons.Add(helper.Buttons[i].Key, helper.Buttons[i].Value);
                }

                inputData.Axis = new Dictionary<int, CInputAxis>(new IntDictionaryComparer());
                for (var i = 0; i < helper.Axis.Length; i++)
                {
                    inputData.Axis.Add(helper.Axis[i].Key, helper.Axis[i].Value);
                }

                inputData.UnityAxis = new Dictionary<int, string>(new IntDictionaryComparer());
                for (var i = 0; i < helper.UnityAxis.Length; i++)
                {
                    inputData.UnityAxis.Add(helper.UnityAxis[i].Key, helper.UnityAxis[i].Value);
                }

                // Values outside the three tables go through this virtual hook, so subclasses can
                // read their own serializer fields.
                LoadAditionalData(helper);
            }
            else
            {
                Debug.LogError("Nepodařilo se najít soubor s configem");
                SetupDefaults();
            }

            // Snapshot of what was loaded, or of the defaults when no file existed.
            SaveDefaults();
        }

        protected virtual void LoadAditionalData(TSerializer pHelper)
        {
            inputData.MouseSensitivity = pHelper.MouseSensitivity;
            inputData.MouseInvert = pHelper.MouseInvert;
        }

        private void SaveDefaults()
        {
            // A deep copy through CInputData.Clone, so edits to inputData do not change the
            // snapshot.
            defaultSettings = (TInputData)inputData.Clone();
        }

        protected virtual TSerializer GetCurrentHelper()
        {
            // JsonUtility cannot serialize a Dictionary, so each table is flattened into an array
            // of key-value structs sized to its Count. Subclasses can override this to add fields.
            var result = Activator.CreateInstance<TSerializer>();
            result.Buttons = new CInputDataSerializer.SButtonSerializer[inputData.Buttons.Count];
            result.Axis = new CInputDataSerializer.SAxisSerializer[inputData.Axis.Count];
            result.UnityAxis = new CInputDataSerializer.SUnityAxisSerializer[inputData.UnityAxis.Count];

            var i = 0;
            foreach (var pair in inputData.Buttons)
            {
                result.Buttons[i] = new CInputDataSerializer.SButtonSerializer { Key = pair.Key, Value = pair.Value };
                i++;
            }

            i = 0;
            foreach (var pair in inputData.Axis)
            {
                result.Axis[i] = new CInputDataSerializer.SAxisSerializer { Key = pair.Key, Value = pair.Value };
                i++;
            }

            i = 0;
            foreach (var pair in inputData.UnityAxis)
            {
                result.UnityAxis[i] = new CInputDataSerializer.SUnityAxisSerializer { Key = pair.Key, Value = pair.Value };
                i++;
            }

            result.MouseSensitivity = inputData.MouseSensitivity;
            result.MouseInvert = inputData.MouseInvert;

            return result;
        }

        private void SaveData()
        {
            var path = GetPathToConfigFile();

            var helper = GetCurrentHelper();

            var json = JsonUtility.ToJson(helper);
            // Overwrites the whole file with the current settings.
            File.WriteAllText(path, json);
        }

        /// <summary>
        /// Returns the bound key or, for an unknown id, logs an error and returns null. GetKeyAny,
        /// GetKey, GetKeyDown, GetKeyUp and ChangeButtonKey all go through it, so unbound ids give
        /// false there.
        /// </summary>
        private KeyCode? HaveBinding(int pButton)
        {
            if (inputData.Buttons.TryGetValue(pButton, out var value))
            {
                return value;
            }

            Debug.LogError($"Key s id {pButton} není definován!");
            return null;
        }

        protected void AddButton(int pId, KeyCode pKeyCode = KeyCode.None)
        {
            // A repeated id is logged and ignored, so the first binding given for it stays.
            if (!inputData.Buttons.ContainsKey(pId))
            {
                inputData.Buttons.Add(pId, pKeyCode);
            }
            else
            {
                Debug.LogError($"Pokoušíš se znovu vložit button s id {pId} do input manageru");
            }
        }

        /// <summary>
        /// Takes the negative key before the positive one, the reverse of the CInputAxis field
        /// order.
        /// </summary>
        protected void AddAxis(int pAxisId, KeyCode pNegativeKey = KeyCode.None, KeyCode pPositiveKey = KeyCode.None)
        {
            // As with AddButton, a repeated axis id keeps its first keys.
            if (!inputData.Axis.ContainsKey(pAxisId))
            {
                inputData.Axis.Add(pAxisId, new CInputAxis { Positive = pPositiveKey, Negative = pNegativeKey });
            }
            else
            {
                Debug.LogError($"Pokoušíš se znovu vložit axis s id {pAxisId} do input manageru");
            }
        }

        protected void AddUnityAxis(int pAxisId, string pUnityAxis)
        {
            if (!inputData.UnityAxis.ContainsKey(pAxisId))
            {
                inputData.UnityAxis.Add(pAxisId, pUnityAxis);
            }
            else
            {
                Debug.LogError($"Pokoušíš se znovu vložit axis s id {pAxisId} do input manageru");
            }
        }

        /// <summary>
        /// Unbinds one key wherever it appears among buttons and two-key axes. Example: giving
        /// Space to one button while another button and an axis's positive side use it sets both of
        /// those to None.
        /// </summary>
        private void FlushKey(KeyCode pKey)
        {
            // Matching ids are gathered first so that the Dictionary is not changed while it is
            // being enumerated.
            var boundButtons = new List<int>();
            foreach (var pair in inputData.Buttons)
            {
                if (pair.Value == pKey)
                {
                    boundButtons.Add(pair.Key);
                }
            }

            foreach (var button in boundButtons)
            {
                inputData.Buttons[button] = KeyCode.None;
            }

            // Axis entries are objects, so their fields can be changed during this loop without
            // changing the Dictionary itself.
            foreach (var pair in inputData.Axis)
            {
                if (pair.Value.Negative == pKey)
                {
                    pair.Value.Negative = KeyCode.None;
                }

                if (pair.Value.Positive == pKey)
                {
                    pair.Value.Positive = KeyCode.None;
                }
            }
        }
    }
}
