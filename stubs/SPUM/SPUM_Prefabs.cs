// Stand-in for the SPUM character asset's SPUM_Prefabs: keeps the animation it was last asked to
// play instead of playing it.
using UnityEngine;

public class SPUM_Prefabs : MonoBehaviour
{
    public bool EditChk;
    public int playingIndex;
    public float playingSpeed;

    public void PlayAnimation(int index, float speed)
    {
        playingIndex = index;
        playingSpeed = speed;
    }
}
