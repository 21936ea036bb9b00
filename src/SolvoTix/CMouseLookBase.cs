/*
 * Turns mouse input into yaw on root and clamped pitch on the camera, with recoil added on top.
 * Each Update reads input from the subclass and asks it to lock the cursor when the focus key is
 * pressed. It rotates only while the cursor is locked. Start must run first to seed the
 * accumulated pitch.
 */
namespace SolvoTix
{
    using UnityEngine;

    public abstract class CMouseLookBase : CExtendedMonoBehaviour
    {
        private const float C_SENSITIVITY_MODIFICATOR = 4f;

        protected struct SInputData
        {
            public bool LockCursor;
            public bool MouseInvert;
            public float MouseX;
            public float MouseY;
            public float Sensitivity;
            public bool FocusKey;
        }

        protected abstract Transform GetCameraTransform();
        protected abstract SInputData GetInput();
        protected abstract void LockCursor();

        [SerializeField]
        private float recoilModificatorX = 10f;

        [SerializeField]
        private float recoilModificatorY = 10f;

        private Quaternion cameraTargetRotation;
        private Vector2 targetRecoil;
        private Vector3 recoil;

        protected CMouseLookBase()
        {
        }

        public void Start()
        {
            cameraTargetRotation = GetCameraTransform().localRotation;
        }

        protected virtual void Update()
        {
            var inputData = GetInput();
            if (inputData.FocusKey && !inputData.LockCursor)
            {
                LockCursor();
            }

            if (!inputData.LockCursor)
            {
                return;
            }

            var characterTargetRot = root.rotation;

            UpdateRecoil();

            // get the rotation of the camera and character
            var sensitivityModificator = C_SENSITIVITY_MODIFICATOR;
            // Example: MouseX 0.5, Sensitivity 2 and weapon modificator 1 give 0.5 * 2 * 4 * 1 = 4
            // degrees of yaw this frame.
            var yRot = inputData.MouseX * inputData.Sensitivity * sensitivityModificator * GetWeaponModificator();
            var xRot = inputData.MouseY * inputData.Sensitivity * sensitivityModificator * GetWeaponModificator();

            // Recoil is added every frame while it is non-zero, so one kick totals the recoil
            // summed over the frames until it decays.
            characterTargetRot *= Quaternion.Euler(0f, yRot + recoil.y, 0f);
            cameraTargetRotation *= Quaternion.Euler(inputData.MouseInvert ? xRot : -xRot, 0f, 0f);
            cameraTargetRotation *= Quaternion.Euler(new Vector3(-recoil.x, 0f, 0f));

            // clamp and apply the local x rotation
            cameraTargetRotation = ClampRotationAroundXAxis(cameraTargetRotation);

            root.localRotation = characterTargetRot;
            var eulers = cameraTargetRotation.eulerAngles;
            // Keeps the camera's current world z angle in the local angles written below instead
            // of resetting it.
            eulers.z += GetCameraTransform().eulerAngles.z;
            GetCameraTransform().localEulerAngles = eulers;
        }

        public void RecoilImpulse(float pForce)
        {
            // Upward kick is random between F and 2.4F, where F = pForce * recoilModificatorX;
            // pForce 1 with the default 10 gives 10 to 24. Sideways kick is random within plus or
            // minus pForce * recoilModificatorY.
            var upwardForce = pForce * recoilModificatorX;
            targetRecoil.x += Random.Range(upwardForce, upwardForce + (upwardForce * 1.4f));
            var modifiedForce = pForce * recoilModificatorY;
            targetRecoil.y += Random.Range(-modifiedForce, modifiedForce);
        }

        private const float minimumX = -90F;
        private const float maximumX = 90F;

        protected virtual float GetWeaponModificator()
        {
            return 1;
        }

        private void UpdateRecoil()
        {
            // Two-stage smoothing: the target decays to zero and recoil follows it, so an impulse
            // ramps in and then fades out.
            targetRecoil = Vector2.Lerp(targetRecoil, CVector3.zero, Time.deltaTime * 15);
            recoil = Vector2.Lerp(recoil, targetRecoil, Time.deltaTime * 15);
        }

        private Quaternion ClampRotationAroundXAxis(Quaternion pRotation)
        {
            // Dividing by w leaves x holding a tangent-like value of the pitch. The angle taken
            // from it is clamped to minimumX..maximumX and written back into x through Tan,
            // leaving y and z as scaled here.
            pRotation.x /= pRotation.w;
            pRotation.y /= pRotation.w;
            pRotation.z /= pRotation.w;
            pRotation.w = 1.0f;

            var angleX = 114.59156f * Mathf.Atan(pRotation.x);

            angleX = Mathf.Clamp(angleX, minimumX, maximumX);

            pRotation.x = Mathf.Tan(0.008726646f * angleX);

            return pRotation;
        }
    }
}
