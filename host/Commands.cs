// The host's commands: each line drives the stand-in engine as the Unity player, a UI button or an input device would.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace CraftingDeadHost
{
    /// <summary>
    /// Holds no state of its own: every command reaches the game through EngineHost, the scene
    /// manager and reflection.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Runs one command line and returns what it did.
        /// </summary>
        public string Run(string pLine)
        {
            // A null separator splits on any whitespace. A line with no words makes words[0]
            // throw, and that comes back as error text.
            var words = pLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            var args = words.Skip(1).ToArray();
            try
            {
                // A missing argument throws IndexOutOfRangeException and a malformed number throws
                // FormatException. Both are caught below and returned as text, so the host's loop
                // keeps running.
                switch (words[0])
                {
                    case "frames":
                        EngineHost.RunFrames(int.Parse(args[0]));
                        return Now();
                    case "seconds":
                        EngineHost.RunSeconds(Number(args[0]));
                        return Now();
                    case "scene":
                        if (!EngineHost.IsSceneRegistered(args[0]))
                        {
                            return "no scene " + args[0] + " is registered";
                        }
                        // One frame is run after the load so the reported active scene is the one
                        // just loaded.
                        SceneManager.LoadScene(args[0]);
                        EngineHost.RunFrame();
                        return "scene " + SceneManager.GetActiveScene().name;
                    case "call":
                        return Call(args[0], args.Skip(1).ToArray());
                    case "get":
                        return Get(args[0]);
                    case "tap":
                        return Touch(Number(args[0]), Number(args[1]), 0f);
                    case "hold":
                        return Touch(Number(args[0]), Number(args[1]), Number(args[2]));
                    case "look":
                        return Look(Number(args[0]), Number(args[1]));
                    case "goto":
                        // The three words are joined into "x,y,z" so that Convert can parse them
                        // as one Vector3.
                        return Goto((Vector3)Convert(args[0] + "," + args[1] + "," + args[2], typeof(Vector3)));
                    case "key":
                        var key = (KeyCode)Enum.Parse(typeof(KeyCode), args[0], true);
                        EngineHost.SetKey(key, true);
                        // With "key Space 3", the key is held for 3 frames, then released, and one
                        // more frame is run so the release is seen.
                        EngineHost.RunFrames(args.Length > 1 ? int.Parse(args[1]) : 1);
                        EngineHost.SetKey(key, false);
                        EngineHost.RunFrame();
                        return "key " + key + " " + Now();
                    default:
                        return "unknown command " + words[0];
                }
            }
            catch (Exception e)
            {
                // Exceptions thrown inside a method called through reflection arrive wrapped in
                // TargetInvocationException, so the inner exception is reported instead.
                var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                return "error: " + inner.GetType().Name + ": " + inner.Message;
            }
        }

        private static string Now()
        {
            // Invariant culture always prints a dot as the decimal separator, for example "frame
            // 12, time 0.2".
            return string.Format(CultureInfo.InvariantCulture, "frame {0}, time {1:0.###}", Time.frameCount, Time.time);
        }

        private static float Number(string pText)
        {
            return float.Parse(pText, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Finds a type of the game, the engine or a plug-in by its short or full name.
        /// </summary>
        private static Type FindType(string pName)
        {
            // The game and the plug-ins load lazily: load every assembly the host references first
            foreach (var reference in typeof(Commands).Assembly.GetReferencedAssemblies())
            {
                // Loading each referenced assembly puts it into the AppDomain, so GetAssemblies
                // below also sees assemblies not yet touched.
                Assembly.Load(reference);
            }
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    // If some types in an assembly fail to load, the ones that did load are still
                    // searched.
                    types = e.Types.Where(t => t != null).ToArray();
                }
                // A full name or a short name matches. The first match in assembly order wins, so
                // a short name shared by two types resolves to the first one found.
                var type = types.FirstOrDefault(t => t.FullName == pName || t.Name == pName);
                if (type != null)
                {
                    return type;
                }
            }
            // Thrown as ArgumentException because Resolve catches exactly that type while it tries
            // shorter prefixes.
            throw new ArgumentException("no type " + pName);
        }

        /// <summary>
        /// The first live object of a component type, as a button wired in the scene would reach it;
        /// with pObject, the one on the shown object of that name (an item's button in a list).
        /// </summary>
        private static object Target(Type pType, string pObject = null)
        {
            // Only UnityEngine.Object types can have live instances; for any other type, null is
            // returned and only static members can be reached.
            if (!typeof(Object).IsAssignableFrom(pType))
            {
                return null;
            }
            // When pObject is given, objects that are not active in the hierarchy are skipped, so
            // a hidden item's button is not chosen.
            return EngineHost.LiveComponents(pType).FirstOrDefault(c => pObject == null || (c.name == pObject && c.gameObject.activeInHierarchy));
        }

        private string Call(string pTarget, string[] pArgs)
        {
            var dot = pTarget.LastIndexOf('.');
            // OBJECT:TYPE.METHOD names the object too.
            var colon = pTarget.LastIndexOf(':', dot);
            object live;
            Type type;
            var error = Resolve(pTarget.Substring(colon + 1, dot - colon - 1), out live, out type);
            if (error != null)
            {
                return error;
            }
            // The engine host is driven by the commands above; its test-only calls (a paying store) stay out of reach.
            if (type == typeof(EngineHost))
            {
                return "EngineHost is not called from the host";
            }
            var name = pTarget.Substring(dot + 1);
            // Takes the first public method with that name that accepts this many arguments: no
            // more required parameters than arguments, and no fewer parameters in all. For
            // example, Foo(int a, int b = 2) matches one argument or two.
            var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Count(p => !p.IsOptional) <= pArgs.Length
                    && m.GetParameters().Length >= pArgs.Length);
            if (method == null)
            {
                return "no method " + pTarget + " with " + pArgs.Length + " arguments";
            }
            // Static methods get no target. Without an object name, the instance is the value
            // Resolve found; with one, it is the component on the active object of that name.
            var target = method.IsStatic ? null : colon < 0 ? live : Target(type, pTarget.Substring(0, colon));
            if (!method.IsStatic && target == null)
            {
                return "no live " + type.Name;
            }
            var parameters = method.GetParameters();
            // Trailing parameters left without an argument take their declared default values.
            var values = parameters.Select((p, i) => i < pArgs.Length ? Convert(pArgs[i], p.ParameterType) : p.DefaultValue).ToArray();
            var result = method.Invoke(target, values);
            // One frame is run so the scene processes what the call changed before the result is
            // reported.
            EngineHost.RunFrame();
            return method.ReturnType == typeof(void) ? "called " + pTarget : "returned " + Show(result);
        }

        private string Get(string pPath)
        {
            object value;
            Type type;
            // Resolve returns an error text or null, so the value line is built only when nothing
            // went wrong.
            return Resolve(pPath, out value, out type) ?? pPath + " = " + Show(value);
        }

        /// <summary>
        /// The value a path names (a type's first live component or its static members, then members of
        /// members) and its type; an error text when the path names nothing.
        /// </summary>
        private static string Resolve(string pPath, out object value, out Type type)
        {
            var parts = pPath.Split('.');
            value = null;
            type = null;
            var first = 0;
            // The longest leading part that names a type
            for (var i = parts.Length; i > 0 && type == null; i--)
            {
                try
                {
                    type = FindType(string.Join(".", parts.Take(i)));
                    first = i;
                }
                catch (ArgumentException)
                {
                }
            }
            if (type == null)
            {
                return "no type in " + pPath;
            }
            value = Target(type);
            for (var i = first; i < parts.Length; i++)
            {
                // When value is null, lookup falls back to the declared type. An instance member
                // read on null then throws, and Run turns that into error text.
                var current = value == null ? type : value.GetType();
                // FlattenHierarchy finds public and protected static members of base types, though
                // not private ones.
                const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
                var field = current.GetField(parts[i], flags);
                var property = field == null ? current.GetProperty(parts[i], flags) : null;
                if (field == null && property == null)
                {
                    return "no member " + parts[i] + " in " + current.Name;
                }
                value = field != null ? field.GetValue(value) : property.GetValue(value);
                type = field != null ? field.FieldType : property.PropertyType;
            }
            return null;
        }

        private static string Show(object pValue)
        {
            // A destroyed Unity object converts to false, so it is shown as null like a real null.
            if (pValue == null || (pValue is Object unityObject && !unityObject))
            {
                return "null";
            }
            // Collections are listed recursively. Strings are excluded because they would
            // otherwise be listed as characters.
            if (pValue is System.Collections.IEnumerable list && !(pValue is string))
            {
                return "[" + string.Join(", ", list.Cast<object>().Select(Show)) + "]";
            }
            return System.Convert.ToString(pValue, CultureInfo.InvariantCulture);
        }

        private static object Convert(string pText, Type pType)
        {
            if (pType == typeof(string))
            {
                return pText;
            }
            if (pType.IsEnum)
            {
                return Enum.Parse(pType, pText, true);
            }
            // CPosition3 is parsed as three comma-separated integers. Vectors take
            // invariant-culture floats, with z set to 0 when only two are given. Anything else
            // goes through ChangeType.
            if (pType == typeof(CraftingDead.CPosition3))
            {
                var p = pText.Split(',').Select(int.Parse).ToArray();
                return new CraftingDead.CPosition3(p[0], p[1], p[2]);
            }
            if (pType == typeof(Vector3) || pType == typeof(Vector2))
            {
                var c = pText.Split(',').Select(Number).ToArray();
                return pType == typeof(Vector3) ? (object)new Vector3(c[0], c[1], c.Length > 2 ? c[2] : 0f) : new Vector2(c[0], c[1]);
            }
            return System.Convert.ChangeType(pText, pType, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A finger put down at a screen pixel, held for pSeconds (a tap when 0) and lifted.
        /// </summary>
        private string Touch(float pX, float pY, float pSeconds)
        {
            var position = new Vector2(pX, pY);
            EngineHost.SetTouches(new Touch { fingerId = 0, position = position, phase = TouchPhase.Began, tapCount = 1 });
            EngineHost.RunFrame();
            // held starts at one frame because the Began frame counts as held time. If FrameTime
            // were 0.25, a 1-second hold would add three Stationary frames; a tap adds none.
            for (var held = EngineHost.FrameTime; held < pSeconds; held += EngineHost.FrameTime)
            {
                EngineHost.SetTouches(new Touch { fingerId = 0, position = position, phase = TouchPhase.Stationary, tapCount = 1 });
                EngineHost.RunFrame();
            }
            EngineHost.SetTouches(new Touch { fingerId = 0, position = position, phase = TouchPhase.Ended, tapCount = 1 });
            EngineHost.RunFrame();
            // An empty touch list and one more frame leave no finger on the screen for the next
            // command.
            EngineHost.SetTouches();
            EngineHost.RunFrame();
            return (pSeconds > 0f ? "held " : "tapped ") + pX + "," + pY + " " + Now();
        }

        private static Transform Player()
        {
            var player = GameObject.FindWithTag("Player");
            return player ? player.transform : null;
        }

        /// <summary>
        /// Turns the player to a yaw and its camera to a pitch, in degrees.
        /// </summary>
        private string Look(float pYaw, float pPitch)
        {
            var player = Player();
            if (player == null)
            {
                return "no player in the scene";
            }
            // Yaw turns the whole player and pitch only the main camera, with no roll. Without a
            // main camera, only the yaw is applied.
            player.rotation = Quaternion.Euler(0f, pYaw, 0f);
            var camera = Camera.main;
            if (camera)
            {
                camera.transform.localRotation = Quaternion.Euler(pPitch, 0f, 0f);
            }
            EngineHost.RunFrame();
            return "looking at yaw " + pYaw + ", pitch " + pPitch;
        }

        private string Goto(Vector3 pPosition)
        {
            var player = Player();
            if (player == null)
            {
                return "no player in the scene";
            }
            player.position = pPosition;
            if (!CraftingDead.CGameController.IsNull)
            {
                // As a respawn does: the column the player lands in is loaded or generated at once; the chunk
                // recycler then streams the ones around it.
                CraftingDead.CGameController.Instance.world.LoadRespawnColumn(pPosition);
            }
            var body = player.GetComponent<Rigidbody>();
            if (body)
            {
                // The Rigidbody is moved as well, so the body and the transform agree on the new
                // position.
                body.position = pPosition;
            }
            EngineHost.RunFrame();
            return "player at " + player.position;
        }
    }
}
