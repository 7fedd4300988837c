using UnityEngine;
using UnityEngine.UI;

namespace SimpleBarExample
{
    public class DemoBarAnimator : MonoBehaviour
    {
        public float dampening = 5f;

        public float changeSpeed = 0.5f;

        private float fillTarget = 0.5f;

        float timeout = 0;

        Material mat;

        void Awake()
        {
            // Get a material instance to work from and make sure we assign it back to the renderer or image
            Renderer r = GetComponent<Renderer>();
            Image i = GetComponent<Image>();
            if (r != null)
            {
                // r.material is already this renderer's own copy, so edits don't reach the shared
                // material or other objects using it.
                mat = r.material;
                r.material = mat;
            }
            else if (i != null)
            {
                mat = new Material(i.material);
                i.material = mat;
            }
            else
                Debug.LogWarning("No Renderer or Image attached to " + name);
        }

        // Destroying the object leaves its material copy behind, so it is destroyed here.
        void OnDestroy()
        {
            Destroy(mat);
        }

        // Update is called once per frame
        void Update()
        {
            // With changeSpeed 0.5 a new random target is picked about every two seconds.
            timeout += Time.deltaTime * changeSpeed;
            if(timeout > 1)
            {
                timeout = 0;
                float newTarget = Random.value;
                // Adding the jump to delta lets the shader show the change, which then decays
                // toward zero.
                delta -= fillTarget - newTarget;
                fillTarget = newTarget;
            }

            // Exponential decay; with dampening 5 at 60 fps about 8% of delta is removed per
            // frame.
            delta = Mathf.Lerp(delta, 0f, Time.deltaTime * dampening);
            mat.SetFloat("_Delta", delta);
            mat.SetFloat("_Fill", fillTarget);
        }

        float delta;
    }
}
