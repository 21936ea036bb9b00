// Example of the SolvoTix library's parts that the game does not use: input bindings, mouse look, crosshair,
// switch button, UI effects, menu effect, projectile, real-time counter and counted timer, in one scene of the
// engine stand-in.
// Run: dotnet run --project examples/SolvoTix [-- DATA_DIR]
using System;
using System.IO;
using System.Reflection;
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace SolvoTixExample
{
    /// <summary>
    /// Two buttons and one key axis; the bindings live in &lt;dataPath&gt;/Config/Input.json.
    /// </summary>
    public class CExampleInput : CInputBase<CInputData, CInputDataSerializer>
    {
        /// <summary>
        /// The button and axis ids: SetupDefaults binds C_FOCUS and C_JUMP with AddButton and
        /// C_STRAFE with AddAxis, and the program reads them back by the same numbers through
        /// GetKey, GetKeyCode and GetAxisRaw.
        /// </summary>
        public const int C_FOCUS = 0;
        public const int C_JUMP = 1;
        public const int C_STRAFE = 2;

        /// <summary>
        /// Bounds that the base class asks for; the default sensitivity of 1 set in SetupDefaults
        /// lies inside this 0.1 to 10 range.
        /// </summary>
        public override float GetMinSensitivity() { return 0.1f; }
        public override float GetMaxSensitivity() { return 10f; }

        /// <summary>
        /// Each branch fills one kind of binding. The Buttons branch binds focus to the left mouse
        /// button and jump to Space, and also sets the default sensitivity. The Axis branch binds
        /// strafe to the A and D keys.
        /// </summary>
        protected override void SetupDefaults(EInputType pType)
        {
            if (pType == EInputType.Buttons)
            {
                AddButton(C_FOCUS, KeyCode.Mouse0);
                AddButton(C_JUMP, KeyCode.Space);
                inputData.MouseSensitivity = 1f;
            }
            else if (pType == EInputType.Axis)
            {
                AddAxis(C_STRAFE, KeyCode.A, KeyCode.D);
            }
        }
    }

    /// <summary>
    /// Looks with the mouse once the focus button has locked the cursor.
    /// </summary>
    public class CExampleMouseLook : CMouseLookBase
    {
        /// <summary>
        /// Both fields are set in ExampleScene.Build rather than by an inspector, and GetInput,
        /// LockCursor and Pitch dereference them, so they must be set before the first frame runs.
        /// </summary>
        public CExampleInput input;
        public Transform cameraTransform;

        /// <summary>
        /// The camera's pitch in degrees, negative upward.
        /// </summary>
        public float Pitch
        {
            // localEulerAngles.x lies between 0 and 360, so angles above 180 are folded down to
            // negative values: 350 becomes -10, which is a camera tilted upward.
            get { var x = cameraTransform.localEulerAngles.x; return x > 180f ? x - 360f : x; }
        }

        protected override Transform GetCameraTransform() { return cameraTransform; }
        /// <summary>
        /// Locking only sets the flag on the input object, and GetInput returns that flag as
        /// LockCursor on the next read.
        /// </summary>
        protected override void LockCursor() { input.LockCursor = true; }

        /// <summary>
        /// A new snapshot is built on every call. The mouse deltas are the engine's raw named axes,
        /// and sensitivity and invert come from the saved input settings. FocusKey is true only on
        /// the frame the focus button goes down.
        /// </summary>
        protected override SInputData GetInput()
        {
            return new SInputData
            {
                LockCursor = input.LockCursor,
                MouseInvert = input.MouseInvert,
                MouseX = Input.GetAxisRaw("Mouse X"),
                MouseY = Input.GetAxisRaw("Mouse Y"),
                Sensitivity = input.MouseSensitivity,
                FocusKey = input.GetKeyDown(CExampleInput.C_FOCUS)
            };
        }
    }

    public class CExampleCrosshair : CCrosshairBase
    {
        /// <summary>
        /// Reports crosshair type 0 and gives int as the enum type, so the crosshair is named by a
        /// plain number; the program enables crosshair 0.
        /// </summary>
        public override int GetCrosshairType() { return 0; }
        public override Type GetCrosshairEnumType() { return typeof(int); }
    }

    public class CExampleSwitchButton : CSwitchButtonBase
    {
        /// <summary>
        /// Stays -1 until RefreshComponent first runs, so -1 means no option has been applied yet.
        /// </summary>
        public int applied = -1;

        /// <summary>
        /// The only reaction to a change is to record the base class's current index.
        /// </summary>
        protected override void RefreshComponent() { applied = currentComponentIndex; }
    }

    /// <summary>
    /// Stops at the first thing it hits and keeps what that was.
    /// </summary>
    public class CExampleProjectile : CProjectileBase<Transform>
    {
        /// <summary>
        /// hitCollider stays null until DoHit runs, and the program polls it every frame to know
        /// when the shot has landed.
        /// </summary>
        public Collider hitCollider;
        public float hitDistance;
        private Vector3 origin;

        public void Shoot(Vector3 pFrom, Vector3 pDirection, Transform pShooter)
        {
            // The start point is stored before BaseInit so that DoHit can measure from it.
            // hitCollider is cleared so that a reused projectile does not report its previous hit.
            origin = pFrom;
            hitCollider = null;
            BaseInit(pFrom, pDirection, 10f, 100f, null, pShooter, 100f, Physics.DefaultRaycastLayers);
        }

        protected override bool DoHit(RaycastHit pHit, bool pFrontHit)
        {
            hitCollider = pHit.collider;
            // In the example scene the shot starts at the origin and flies along +z toward a
            // 2-unit box centred at z 20, so its near face is at z 19 and the distance reads 19.
            hitDistance = Vector3.Distance(origin, pHit.point);
            // Every hit is accepted, whether or not pFrontHit is set.
            return true;
        }

        /// <summary>
        /// The projectile is deactivated rather than destroyed, so its GameObject and trail child
        /// remain for a later Shoot.
        /// </summary>
        protected override void DestroyProjectile() { gObject.SetActive(false); }
    }

    /// <summary>
    /// A countdown kept across runs under its key; when it is due it rings three times, half a second apart,
    /// with the counted timer.
    /// </summary>
    public class CExampleCounter : CRealTimeCounter
    {
        /// <summary>
        /// The timer callback increments this; after the countdown is due, the program expects 3.
        /// </summary>
        public int rings;

        protected override void OnCountdownFinished()
        {
            // The 3 and 0.5 are the three rings and their half-second spacing, so all three fall
            // inside the 3 seconds the program runs once the counter is due.
            this.Timer(() => rings++, 0f, 3, 0.5f);
        }
    }

    /// <summary>
    /// The example's scene. Private serialized fields are set by reflection, as the inspector would.
    /// </summary>
    public static class ExampleScene
    {
        /// <summary>
        /// Build fills these and the program reads them. They are only valid after Load, and a
        /// second Load replaces them with the objects of the newly built scene.
        /// </summary>
        public static CExampleMouseLook look;
        public static CCrosshairController crosshair;
        public static CCrosshairPart crosshairPart;
        public static CExampleSwitchButton switchButton;
        public static Button previous, next;
        public static Text optionText, score;
        public static CUIEffects effects;
        public static Transform particles;
        public static CExampleProjectile projectile;
        public static CExampleCounter counter;

        public static void Load()
        {
            // The builder is registered under the scene name before loading. One frame is run so
            // the scene's components have gone through their first frame before the program uses
            // them.
            EngineHost.RegisterScene("SolvoTix", Build);
            EngineHost.LoadScene("SolvoTix");
            EngineHost.RunFrame();
        }

        private static void Build()
        {
            var player = new GameObject("Player");
            look = player.AddComponent<CExampleMouseLook>();
            // This is a separate instance from the one Program rebinds. Both load their bindings
            // from the same Input.json under the data path.
            look.input = new CExampleInput();
            look.input.Init();
            look.cameraTransform = Child(player, "Camera").transform;

            var canvas = new GameObject("Canvas");
            var shape = Child(canvas, "Crosshair").AddComponent<CExampleCrosshair>();
            crosshairPart = Child(shape.gameObject, "Part").AddComponent<CCrosshairPart>();
            crosshairPart.GetOrAddComponent<RectTransform>();
            // "parts", "crosshairs" and the switch-button fields are private serialized fields,
            // which Wire finds by walking up the base types.
            Wire(shape, "parts", new[] { crosshairPart });
            crosshair = canvas.AddComponent<CCrosshairController>();
            Wire(crosshair, "crosshairs", new CCrosshairBase[] { shape });

            switchButton = Child(canvas, "Quality").AddComponent<CExampleSwitchButton>();
            previous = Child(canvas, "Previous").AddComponent<Button>();
            next = Child(canvas, "Next").AddComponent<Button>();
            optionText = Child(canvas, "Option").AddComponent<Text>();
            Wire(switchButton, "previousButton", previous);
            Wire(switchButton, "nextButton", next);
            Wire(switchButton, "currentComponentText", optionText);
            // Three option keys, indices 0 to 2, that UpdateComponent and the next and previous
            // buttons move through.
            Wire(switchButton, "componentTextKeys", new[] { "Low", "Medium", "High" });
            score = Child(canvas, "Score").AddComponent<Text>();

            // One pool of three coin images flying from the score to the wallet.
            effects = canvas.AddComponent<CUIEffects>();
            particles = Child(canvas, "Particles").transform;
            var wallet = Child(canvas, "Wallet").transform;
            wallet.position = new Vector3(300f, 200f, 0f);
            // ParticleType is a non-public nested type, so it is created through Activator with
            // nonPublic set to true and then filled with Wire just like a component.
            var type = Activator.CreateInstance(typeof(CUIEffects).GetNestedType("ParticleType", BindingFlags.NonPublic), true);
            Wire(type, "sourceImageToPool", Child(canvas, "Coin").AddComponent<Image>());
            Wire(type, "localPoolSize", 3);
            Wire(type, "fromPosition", score.transform);
            Wire(type, "toPosition", wallet);
            Wire(type, "particlesHolder", particles.gameObject);
            Wire(type, "tweenEffect", 1); // Effect.tweenStraight
            // The field's type is an array of the nested type, so a typed array is built here;
            // FieldInfo.SetValue throws if it is given an object[].
            var types = Array.CreateInstance(type.GetType(), 1);
            types.SetValue(type, 0);
            Wire(effects, "particleTypes", types);
            Wire(effects, "playTweenParticles", true);

            projectile = new GameObject("Projectile").AddComponent<CExampleProjectile>();
            var trail = Child(projectile.gameObject, "Trail").AddComponent<MeshRenderer>();
            trail.sharedMaterial = Resources.Load<Material>("Materials/Trail");
            Wire(projectile, "trail", trail);
            var target = new GameObject("Target");
            target.transform.position = new Vector3(0f, 0f, 20f);
            // The target is a 2-unit cube centred at z 20, lying on the projectile's path along +z
            // from the origin.
            target.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);

            // A minute's countdown.
            counter = new GameObject("Counter").AddComponent<CExampleCounter>();
            // The counter keeps its end under this key, so the scene built again after the restart
            // finds the same countdown.
            Wire(counter, "key", "ExampleCounter");
            Wire(counter, "timeToCountdown", 60);
        }

        /// <summary>
        /// How many of the pooled images are out (active).
        /// </summary>
        public static int FlyingParticles()
        {
            // Only direct children of the particles holder are counted, and each one counts as out
            // when its own active flag is set.
            var count = 0;
            for (var i = 0; i < particles.childCount; i++)
            {
                count += particles.GetChild(i).gameObject.activeSelf ? 1 : 0;
            }
            return count;
        }

        private static GameObject Child(GameObject pParent, string pName)
        {
            var child = new GameObject(pName);
            // Passing false for worldPositionStays keeps the child's local position at zero under
            // its parent.
            child.transform.SetParent(pParent.transform, false);
            return child;
        }

        /// <summary>
        /// Sets a field declared on the object's type or a base type; an enum field takes its number.
        /// </summary>
        private static void Wire(object pTarget, string pField, object pValue)
        {
            // Walks from the runtime type up through its base types, because GetField with
            // NonPublic does not return private fields declared on a base class. If no type
            // declares the field, nothing is set and nothing is thrown. An int such as
            // tweenEffect's 1 is converted with Enum.ToObject when the field is an enum.
            for (var type = pTarget.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(pField, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    field.SetValue(pTarget, field.FieldType.IsEnum ? Enum.ToObject(field.FieldType, pValue) : pValue);
                    return;
                }
            }
        }
    }

    public static class Program
    {
        public static int Main(string[] pArgs)
        {
            // The first argument is used as the data directory. Without it, each run gets a fresh
            // temporary directory, so the saved bindings and the counter start over.
            EngineHost.SetDataPath(pArgs.Length > 0 ? pArgs[0] : Directory.CreateTempSubdirectory("SolvoTix").FullName);
            ExampleScene.Load();

            // The jump key is rebound and saved through one instance, and a second, freshly
            // initialised instance shows the binding came back from the file.
            var input = new CExampleInput();
            input.Init();
            var before = input.GetKeyCode(CExampleInput.C_JUMP);
            input.ChangeButtonKey(CExampleInput.C_JUMP, KeyCode.J);
            input.SaveChanges();
            var reloaded = new CExampleInput();
            reloaded.Init();
            // The keys are held over one frame so that GetKey and GetAxisRaw see them; ClearInput
            // afterwards stops them leaking into the next section.
            EngineHost.SetKey(KeyCode.J, true);
            EngineHost.SetKey(KeyCode.D, true);
            EngineHost.RunFrame();
            Console.WriteLine("input: jump rebound from " + before + " to " + reloaded.GetKeyCode(CExampleInput.C_JUMP) + " in "
                + Path.Combine(Application.dataPath, "Config", "Input.json") + "; after reloading, J held: jump " + reloaded.GetKey(CExampleInput.C_JUMP)
                + ", D held: strafe " + reloaded.GetAxisRaw(CExampleInput.C_STRAFE));
            EngineHost.ClearInput();

            var look = ExampleScene.look;
            // The left button is pressed for one frame so that GetInput reports FocusKey on that
            // frame. The mouse deltas are then held for five frames.
            EngineHost.SetKey(KeyCode.Mouse0, true);
            EngineHost.RunFrame();
            EngineHost.ClearInput();
            EngineHost.SetAxis("Mouse X", 2f);
            EngineHost.SetAxis("Mouse Y", 1f);
            EngineHost.RunFrames(5);
            EngineHost.ClearInput();
            Console.WriteLine("mouse look: the click locked the cursor (" + Cursor.lockState + "); the mouse turned the player to yaw "
                + look.transform.eulerAngles.y.ToString("0.#") + " and the camera to pitch " + look.Pitch.ToString("0.#"));
            // After the recoil, one second is run so the camera's pitch can be read after the
            // kick.
            look.RecoilImpulse(1f);
            EngineHost.RunSeconds(1f);
            Console.WriteLine("mouse look: a recoil kicked the camera up to pitch " + look.Pitch.ToString("0.#"));

            var crosshair = ExampleScene.crosshair;
            crosshair.EnableCrosshair(0);
            crosshair.SetMinimumSpread(0.2f);
            // Three seconds let the spread settle at the minimum before the impulse. The calls
            // with 0 are made only for the spread they return.
            EngineHost.RunSeconds(3f);
            var rest = crosshair.AddImpulse(10f);
            EngineHost.RunSeconds(0.3f);
            var spread = crosshair.AddImpulse(0f);
            EngineHost.RunSeconds(4f);
            Console.WriteLine("crosshair: spread " + rest.ToString("0.##") + ", " + spread.ToString("0.##") + " after an impulse of 10, settled back to "
                + crosshair.AddImpulse(0f).ToString("0.##"));

            var options = ExampleScene.optionText;
            // Starts from option 0. The three next presses step past the last of the three
            // options, so the printout shows how the base class handles the end of the list.
            ExampleScene.switchButton.UpdateComponent(0);
            var shown = options.text;
            for (var i = 0; i < 3; i++)
            {
                ExampleScene.next.onClick.Invoke();
                shown += " > " + options.text;
            }
            ExampleScene.previous.onClick.Invoke();
            Console.WriteLine("switch button: next " + shown + ", previous " + options.text);

            CMenuEffect.AnimateNumber(ExampleScene.score, 0, 12500, 1f, () => Console.WriteLine("menu effect: the score counted up to " + ExampleScene.score.text));
            // Runs 1.1 seconds, a little longer than the 1 second passed to AnimateNumber, so the
            // count finishes and its callback prints.
            EngineHost.RunSeconds(1.1f);

            ExampleScene.effects.CallParticleEffect();
            // The images are counted two frames after the effect starts, while they are out. After
            // two more seconds, the inactive ones are counted as back in the pool.
            EngineHost.RunFrames(2);
            var flying = ExampleScene.FlyingParticles();
            EngineHost.RunSeconds(2f);
            Console.WriteLine("ui effects: " + flying + " coin images flew from the score to the wallet; " + (ExampleScene.particles.childCount - ExampleScene.FlyingParticles())
                + " of " + ExampleScene.particles.childCount + " are back in the pool");

            var projectile = ExampleScene.projectile;
            projectile.Shoot(Vector3.zero, Vector3.forward, look.transform);
            var frames = 0;
            // Runs at most 60 frames and stops early on the frame a hit is recorded; frames then
            // holds the number of frames run.
            for (; frames < 60 && projectile.hitCollider == null; frames++)
            {
                EngineHost.RunFrame();
            }
            Console.WriteLine("projectile: hit " + (projectile.hitCollider == null ? "nothing" : projectile.hitCollider.name) + " at "
                + projectile.hitDistance.ToString("0.##") + " units after " + frames + " frames");

            // The app quits and is started again half a minute later: the counter's end is kept under its key.
            var end = UnbiasedTime.Instance.Now() + ExampleScene.counter.GetTimeRemaining();
            // The counter's end is computed before quitting so it can be compared after the
            // restart. The same data path is set again after Reset so the counter's saved end is
            // found.
            EngineHost.Quit();
            EngineHost.Reset();
            EngineHost.SetDataPath(Application.dataPath);
            // UnbiasedTime is moved 30 seconds on to stand for the restart delay; the end stays
            // the same and about 30 seconds remain.
            UnbiasedTime.Offset = TimeSpan.FromSeconds(30);
            ExampleScene.Load();
            var counter = ExampleScene.counter;
            Console.WriteLine("real-time counter: due at " + end.ToString("HH:mm:ss") + "; started again 30 s later, still due at "
                + (UnbiasedTime.Instance.Now() + counter.GetTimeRemaining()).ToString("HH:mm:ss") + ", in " + counter.GetTimeRemaining().TotalSeconds.ToString("0") + " s");
            // 61 seconds is past the 60-second end, so the countdown is due and its three rings
            // fall within the next 3 seconds.
            UnbiasedTime.Offset = TimeSpan.FromSeconds(61);
            EngineHost.RunSeconds(3f);
            Console.WriteLine("counted timer: the counter, due a minute on (" + counter.CountdownFinished() + "), rang " + counter.rings + " times in 3 s");
            return 0;
        }
    }
}
