using UnityEngine;
namespace ChromaCore.Player
{
    public class Manager : MonoBehaviour
    {
        public Camera mainCam;
        public static GameObject player;
        float shakeAmount = 0;
        public static bool enableParticles;
        public ParticleSystem deathParticles;
        public ParticleSystem deathParticles2;
        public Game.LevelManager manager;
        // Start is called before the first frame update
        void Start()
        {
            player = gameObject;
        }
        private void Awake()
        {
            if (mainCam == null) mainCam = Camera.main;
        }

        /// <summary>
        /// Shakes the camera every 0.01 s for lenght seconds. A second call while shaking adds
        /// another repeating invoke, and one StopShake cancels them all.
        /// </summary>
        public void Shake(float amount, float lenght)
        {
            shakeAmount = amount;
            InvokeRepeating("BeginShake", 0, .01f);
            Invoke("StopShake", lenght);
        }

        void BeginShake()
        {
            if (shakeAmount > 0)
            {
                Vector3 camPos = Vector3.zero;

                // Offset is uniform in [-amount, amount] around the camera's rest position at its
                // parent's origin; amount 0.1 gives a jitter of up to ±0.1 on each axis.
                float offsetX = Random.value * shakeAmount * 2 - shakeAmount;
                float offsetY = Random.value * shakeAmount * 2 - shakeAmount;
                camPos.x += offsetX;
                camPos.y += offsetY;

                mainCam.transform.localPosition = camPos;
            }
        }

        /// <summary>
        /// Resets localPosition to zero, so the camera is expected to sit at its parent's origin
        /// when still.
        /// </summary>
        void StopShake()
        {
            CancelInvoke("BeginShake");
            mainCam.transform.localPosition = Vector3.zero;
        }

    }

}
