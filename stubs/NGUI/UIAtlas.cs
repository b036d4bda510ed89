// Stand-in for the NGUI kit's UIAtlas (NGUI can't be had here; see README): a sheet of sprites, known by name only (no art here).
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
