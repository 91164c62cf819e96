/*
 * Two MonoBehaviour types with no members, usable only as components.
 */
using UnityEngine;
using SelleNix.UI;

public class ShareBehaviour : MonoBehaviour
{
}

public class ShareManager : MonoBehaviour
{
}
