/*
 * A data asset holding two GameObject references, editorStation and station, set in the editor.
 */
using Items;
using UnityEngine;

namespace EditorStationNameSpace
{
    [CreateAssetMenu(fileName = "New Item", menuName = "EditorStation")]
    public class EditorStationConnect : ScriptableObject
    {
        public GameObject editorStation;
        public GameObject station;
        
    }
}
