// Stand-in for the Unity player's frame loop (not part of Unity's API): the host program and the
// tests drive the engine through these members. A frame runs, in order: FrameStarting, a pending
// scene load, Start for new scripts, the fixed steps (FixedUpdate messages, then PhysicsStep, one
// per EngineHost.FixedStep of scaled time), Start for scripts made meanwhile, Update, coroutines,
// AfterUpdate, LateUpdate, WaitForEndOfFrame coroutines, the destroy queue, FrameEnded.
// SceneManager.LoadScene always waits for the start of the next frame, as in Unity;
// EngineHost.LoadScene loads at once when called between frames.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.Ordinal);
		internal static string activeSceneName = "";
		static string pendingScene;

		/// <summary>Folder of the TextAsset files Resources.Load reads (kept by Reset).</summary>
		public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

		// ---- registrations ----

		/// <summary>Registers a scene: build creates its objects (their Awake/OnEnable run when build returns).</summary>
		public static void RegisterScene(string name, Action build)
		{
			if (name == null || build == null)
			{
				throw new ArgumentNullException(name == null ? "name" : "build");
			}
			scenes[name] = build;
		}

		public static bool IsSceneRegistered(string name)
		{
			return name != null && scenes.ContainsKey(name);
		}

		/// <summary>
		/// Registers a prefab under its Resources path. build runs on the first Resources.Load of the
		/// path; every GameObject made meanwhile is an asset (no messages, not in the scene). The
		/// result is kept.
		/// </summary>
		public static void RegisterPrefab(string resourcesPath, Func<GameObject> build)
		{
			if (resourcesPath == null || build == null)
			{
				throw new ArgumentNullException(resourcesPath == null ? "resourcesPath" : "build");
			}
			Resources.RegisterPrefab(resourcesPath, build);
		}

		/// <summary>Registers any asset (a Texture2D, a TextAsset, a ScriptableObject...) under a Resources path.</summary>
		public static void RegisterResource(string path, Object asset)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			Resources.Register(path, asset);
		}

		// ---- running ----

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				RunFrame();
			}
		}

		/// <summary>Runs as many frames as cover s seconds of unscaled time (at least one when s > 0).</summary>
		public static void RunSeconds(float s)
		{
			int frames = (int)Math.Ceiling(s / FrameTime - 1e-4);
			RunFrames(frames);
		}

		public static void RunFrame()
		{
			if (inFrame)
			{
				throw new InvalidOperationException("EngineHost.RunFrame was called from inside a frame.");
			}
			inFrame = true;
			try
			{
				frameCount++;
				float delta = FrameTime * timeScaleValue;
				frameStartTime += delta;

				RaiseFrameStarting();
				if (pendingScene != null)
				{
					string scene = pendingScene;
					pendingScene = null;
					LoadSceneNow(scene);
				}
				RunStarts();

				fixedAccumulator += delta;
				while (fixedAccumulator >= FixedStep - 1e-6)
				{
					fixedAccumulator -= FixedStep;
					fixedTime += FixedStep;
					inFixedStep = true;
					try
					{
						RunScripts(ScriptPass.FixedUpdate);
						RaisePhysicsStep();
					}
					finally
					{
						inFixedStep = false;
					}
				}

				RunStarts();
				RunScripts(ScriptPass.Update);
				RunCoroutines();
				RaiseAfterUpdate();
				RunScripts(ScriptPass.LateUpdate);
				RunEndOfFrame();
				ProcessDestroyQueue();
				Compact();
				RaiseFrameEnded();
			}
			finally
			{
				inFrame = false;
				inFixedStep = false;
				inEndOfFramePass = false;
			}
		}

		enum ScriptPass
		{
			FixedUpdate,
			Update,
			LateUpdate
		}

		/// <summary>Start for every live script that has not had it (also those made by a Start).</summary>
		static void RunStarts()
		{
			for (int i = 0; i < startQueue.Count; i++)
			{
				var script = startQueue[i];
				script.startQueued = false;
				if (!script.live || script.started || script.isDestroyed)
				{
					continue;
				}
				script.started = true;
				ScriptMessages.Call(script.Messages.Start, script);
			}
			startQueue.Clear();
		}

		static void RunScripts(ScriptPass pass)
		{
			int count = scripts.Count;
			for (int i = 0; i < count; i++)
			{
				var script = scripts[i];
				if (!script.live || !script.started || script.isDestroyed)
				{
					continue;
				}
				var messages = script.Messages;
				var message = pass == ScriptPass.Update ? messages.Update : pass == ScriptPass.LateUpdate ? messages.LateUpdate : messages.FixedUpdate;
				if (message != null)
				{
					ScriptMessages.Call(message, script);
				}
			}
		}

		static void RunCoroutines()
		{
			int count = coroutines.Count;
			for (int i = 0; i < count; i++)
			{
				var coroutine = coroutines[i];
				if (coroutine.DueAfterUpdate(frameCount, frameStartTime))
				{
					coroutine.Step();
				}
			}
		}

		static void RunEndOfFrame()
		{
			inEndOfFramePass = true;
			try
			{
				int count = coroutines.Count;
				for (int i = 0; i < count; i++)
				{
					var coroutine = coroutines[i];
					if (coroutine.DueAtEndOfFrame(frameCount))
					{
						coroutine.Step();
					}
				}
			}
			finally
			{
				inEndOfFramePass = false;
			}
		}

		/// <summary>Drops scripts that are no longer live and coroutines that ended.</summary>
		static void Compact()
		{
			int kept = 0;
			for (int i = 0; i < scripts.Count; i++)
			{
				var script = scripts[i];
				if (script.live && !script.isDestroyed)
				{
					scripts[kept++] = script;
				}
				else
				{
					script.inScriptList = false;
				}
			}
			scripts.RemoveRange(kept, scripts.Count - kept);
			coroutines.RemoveAll(coroutine => coroutine.finished);
		}

		// ---- scenes ----

		internal static void RequestSceneLoad(string name)
		{
			pendingScene = name;
		}

		/// <summary>
		/// Loads a registered scene. Between frames (the host, a test) it loads at once: the old
		/// scene is destroyed, the new one built, its Awake/OnEnable run; Start comes with the next
		/// frame. Inside a frame it is SceneManager.LoadScene (the next frame loads it).
		/// </summary>
		public static void LoadScene(string name)
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene(name);
			if (!inFrame && pendingScene != null)
			{
				string scene = pendingScene;
				pendingScene = null;
				LoadSceneNow(scene);
			}
		}

		static void LoadSceneNow(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				return;
			}
			var roots = new List<GameObject>();
			foreach (var go in sceneObjects)
			{
				if (!go.isDestroyed && go.transformComponent.parentTransform == null && !go.dontDestroyOnLoad)
				{
					roots.Add(go);
				}
			}
			foreach (var root in roots)
			{
				if (!root.isDestroyed)
				{
					DestroyGameObject(root);
				}
			}
			activeSceneName = name;
			sceneBuildDepth++;
			try
			{
				build();
			}
			finally
			{
				sceneBuildDepth--;
				if (sceneBuildDepth == 0)
				{
					var built = new List<GameObject>(deferredSceneObjects);
					deferredSceneObjects.Clear();
					ReleaseDeferred(built);
				}
			}
		}

		// ---- application messages ----

		/// <summary>Sends OnApplicationQuit to every script, as Unity does when the player quits.</summary>
		public static void Quit()
		{
			SendToAll("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		// ---- reset ----

		/// <summary>
		/// Forgets the whole engine state without sending messages: every object (also the
		/// DontDestroyOnLoad ones, prefab assets, loaded resources, ScriptableObjects) counts as
		/// destroyed; scenes, prefabs and resources are unregistered; clock, frame count and
		/// timeScale start over; FrameTime goes back to 1/30 s (ResourcesFolder is kept). Then
		/// Resetting is raised so every subsystem clears its own state.
		/// </summary>
		public static void Reset()
		{
			if (inFrame)
			{
				throw new InvalidOperationException("EngineHost.Reset was called from inside a frame.");
			}
			foreach (var go in sceneObjects)
			{
				foreach (var component in go.components)
				{
					component.isDestroyed = true;
					component.registryIndex = -1;
				}
				go.isDestroyed = true;
				go.activeInHierarchyFlag = false;
				go.sceneIndex = -1;
			}
			foreach (var scriptable in scriptableObjects)
			{
				scriptable.isDestroyed = true;
			}
			foreach (var coroutine in coroutines)
			{
				coroutine.finished = true;
			}
			sceneObjects.Clear();
			componentsByType.Clear();
			bucketsByQuery.Clear();
			deferredSceneObjects.Clear();
			scripts.Clear();
			startQueue.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			scriptableObjects.Clear();
			Resources.ResetState();

			scenes.Clear();
			activeSceneName = "";
			pendingScene = null;

			frameCount = 0;
			frameStartTime = 0;
			fixedTime = 0;
			fixedAccumulator = 0;
			timeScaleValue = 1f;
			inFixedStep = false;
			inEndOfFramePass = false;
			assetDepth = 0;
			sceneBuildDepth = 0;
			cloneDepth = 0;
			FrameTime = 1f / 30f;
			ExceptionCount = 0;
			ErrorCount = 0;

			RaiseResetting();
		}
	}
}
