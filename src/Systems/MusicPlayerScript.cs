/*
 * Raises the music pitch once the game controller's boss value passes 0.75, and never lowers it
 * again when that value drops back.
 */
using UnityEngine;

namespace Systems
{
    public class MusicPlayerScript : MonoBehaviour
    {
        public float pitch = 1.0f;
        private AudioSource audioSource;
        void Start()
        {
            audioSource = GetComponent<AudioSource>();
        }

        // Update is called once per frame
        void Update()
        {
            float boss_perc = GameController.Instance.GetBossPerc();
            if (boss_perc > 0.75f)
            {
                // At 0.9 the pitch is 1.2, and it stays at the 1.5 cap from 1.125 upward.
                pitch = Mathf.Clamp(boss_perc / 0.75f, 1f, 1.5f);
                audioSource.pitch = pitch;
            }
        }
    }
}
