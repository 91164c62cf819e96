/*
 * Only holds inspector references to five share buttons and a start position; it defines no
 * behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using UAnimation;

using System.Security.Cryptography;
using UnityEngine.Networking;

public class ShareBoard : MonoBehaviour {
    public Button btnWechat;
    public Button btnWXMoment;
    public Button btnSina;
    public Button btnFB;
    public Button btnTwitter;

    private Vector3 _initPosition;
}
