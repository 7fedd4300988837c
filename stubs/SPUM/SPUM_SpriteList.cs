// Stand-in for the SPUM character asset's SPUM_SpriteList: the character's part renderers.
using System.Collections.Generic;
using UnityEngine;

public class SPUM_SpriteList : MonoBehaviour
{
    public List<SpriteRenderer> _itemList = new List<SpriteRenderer>();
}
