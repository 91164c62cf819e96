/*
 * Drives the ad popup. Awake wires the close and download buttons to callbacks that Setup replaces
 * on each show, and Setup fills in the banner, icon and texts. Show activates the object and, when
 * CloudAtlas.autoDisappearSeconds is positive, starts Fadeout, which waits that long, lowers the
 * CanvasGroup alpha by one per second and then calls CloudAtlas.Hide.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
namespace CA
{

    /// <summary>
    /// Display content
    /// </summary>
	public class Display : MonoBehaviour
	{
		public RectTransform panel;
		public Image image;
		public Image icon;
		public Text appName;
		public Text catagory;
		public Text des;
		public Button close;
		public Button download;
		/// <summary>
		/// The button listeners read these at click time, so each Setup redirects the listeners
		/// added once in Awake.
		/// </summary>
		Action _onClose, _onDownload;
		private void Awake()
		{
			close.onClick.AddListener(() =>
			{
				if (_onClose != null)
				{
					_onClose();
				}
			});
			download.onClick.AddListener(() =>
			{
				if (_onDownload != null)
				{
					_onDownload();
				}
			});
		}


		void SetLayer(int layer)
		{
			SetLayer(gameObject, layer);
		}
		/// <summary>
		/// Applies the layer to the object and to each descendant, depth first.
		/// </summary>
		void SetLayer(GameObject o, int layer)
		{
			o.layer = layer;
			foreach (Transform item in o.transform)
			{
				SetLayer(item.gameObject, layer);
			}
		}
		public void Setup(Texture2D texture, Texture2D iconTex, string appName, string catagory, string des, Action onClose, Action onDownload)
		{
			// The banner must be non-null here, while the icon is optional; CloudAtlas.Show only
			// gets here once both are cached.
			image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
		    if (iconTex != null)
            {

				icon.sprite = Sprite.Create(iconTex, new Rect(0, 0, iconTex.width, iconTex.height), Vector2.zero);
			}
			this.appName.text = appName;
			this.catagory.text = catagory;
			this.des.text = des;
			this._onClose = onClose;
			this._onDownload = onDownload;
		}
		public void Show()
		{
			gameObject.SetActive(true);
			// Alpha is reset because an earlier fade may have left it at 0.
			canvasGroup.alpha = 1;
			_t = 0;
			// Stops a fade still running from an earlier show, so the wait starts over from zero.
			StopAllCoroutines();
			if (autoDisappear)
			{
				StartCoroutine(Fadeout());
			}
		}
		/// <summary>
		/// Slides the panel from one screen height above toward its resting place as the curve goes
		/// from 0 to 1. _t advances three units per second, and the loop has no end of its own.
		/// </summary>
		IEnumerator AnimMove()
		{
			while (true)
			{
				float realT = _curve.Evaluate(_t);
				var pos = new Vector2(0, Screen.height) * (1 - realT);
				panel.anchoredPosition = pos;
				_t += Time.deltaTime *3;
				yield return null;
			}
		}
		bool autoDisappear { get { return CloudAtlas.autoDisappearSeconds > 0; } }
        [SerializeField]
        AnimationCurve _curve;
		float _t;
		CanvasGroup _canvasGroup;
		/// <summary>
		/// Uses a CanvasGroup already on the object, or adds one on first access.
		/// </summary>
		CanvasGroup canvasGroup
		{
			get
			{
				if (_canvasGroup == null)
				{
					_canvasGroup = GetComponent<CanvasGroup>();
				}
				if (_canvasGroup == null)
				{
					_canvasGroup = gameObject.AddComponent<CanvasGroup>();
				}
				return _canvasGroup;
			}
		}
		/// <summary>
		/// Alpha drops by deltaTime each frame, so after the wait the fade lasts about one second,
		/// roughly 60 frames at 60 fps.
		/// </summary>
		IEnumerator Fadeout()
		{
			yield return new WaitForSeconds(CloudAtlas.autoDisappearSeconds);
			float alpha = 1;
			while (true)
			{
				canvasGroup.alpha = alpha;
				alpha -= 1 * Time.deltaTime;
				if (alpha < 0)
				{
					break;
				}
				yield return null;
			}
			canvasGroup.alpha = 0;
			CloudAtlas.Hide();
		}
	}
}
