// Stand-in for the NGUI kit's UIButtonScale (NGUI can't be had here; see README): the press effect of a button; nothing moves here.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}
