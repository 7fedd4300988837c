using UnityEngine;

namespace Character
{
    /// <summary>
    ///   If this script is attached to an object, then the character can interact with it during normal gameplay.
    /// </summary>
    public interface PlayerInteractable
    {
        /// <summary>
        /// Kinds of interaction the character can perform; NONE means no interaction applies.
        /// </summary>
        public enum InteractionType
        {
            NONE,
            INTERACT,
            GRAB,
            PLACE
        }

        GameObject Interact(GameObject interactable);
    }
}
