/*
 * Plays a named sprite sequence on the Image of this GameObject. Play finds the sequence, stops
 * any running coroutine, resets the frame index and direction, and starts _Update. _Update sets
 * the sprite, waits 1/frameCountPerSeconds seconds, and then advances according to the play mode.
 * With _autoPlay set, the first sequence starts each time the component is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

public class SpriteAnimation : MonoBehaviour {

	[SerializeField]
	private List<SpriteSequence> _sequences = new List<SpriteSequence>();

	private SpriteSequence _currentSeq;
	private int _spriteIndex;

	[SerializeField]
	private bool _autoPlay;

	public enum PlayMode {
		Loop,
		Clamp,
		Once,
		PingPong		// 例 1-2-3-2-1-2-3
	}

	[SerializeField]
	private PlayMode _playMode;

	[SerializeField, Range(1, 300)]
	private int _frameCountPerSeconds = 1;

	public UnityEvent onCompleted;

	private Coroutine _updateCoroutine;

	private int _flag = 1;				// 作用于 PingPong 模式

	private Image _image;

	void OnEnable() {
		if (_autoPlay && SequenceCount > 0) {
			Play(_sequences[0].name, _playMode);
		}
	}

	public int SequenceCount {
		get {
			return _sequences.Count;
		}
	}

	public SpriteSequence FindSequence(string seqName) {
		for (var i = 0; i < _sequences.Count; ++i) {
			if (_sequences[i].name == seqName) {
				return _sequences[i];
			}
		}
		return null;
	}

	public void PlayLoop(string seqName) {
		Play (seqName, PlayMode.Loop);
	}

	public void Play(string seqName, PlayMode mode, bool resize = false) {

		Debug.Log ("Play");

		// The image is enabled first because a finished Once run leaves it disabled; this happens
		// even when the name is not found.
		image.enabled = true;

		_playMode = mode;

		_currentSeq = FindSequence (seqName);

		if (_currentSeq == null) {
			Debug.LogError ("Can not find sequence by name = " + seqName);
			return;
		}

		Stop ();

		_spriteIndex = 0;
		_flag = 1;
		_updateCoroutine = StartCoroutine (_Update ());

		if (resize) {
			// StartCoroutine runs _Update up to its first yield, so the first sprite is already
			// assigned when the native size is applied.
			image.SetNativeSize ();
		}
	}

	public void Stop() {
		if (_updateCoroutine == null) {
			return;
		}

		StopCoroutine (_updateCoroutine);
		_updateCoroutine = null;
	}
		

	private Image image {
		get { 

			if (_image == null) {
				_image = GetComponent<Image> ();
			}
			return _image;
		}
	}

	private WaitForSeconds _waitForSeconds ;

	public int frameCountPerSeconds{ 

		get {
			return _frameCountPerSeconds;
		}
		set { 
			_frameCountPerSeconds = value;
			// Clearing the cached wait makes _Update build a new one at the new rate before its
			// next wait; values of zero or below become 1.
			_waitForSeconds = null;
			if (_frameCountPerSeconds <= 0) {
				_frameCountPerSeconds = 1;
			}
		}
	}

	IEnumerator _Update() {
		while (true) {
			image.sprite = _currentSeq [_spriteIndex];

			if (_waitForSeconds == null) {
				_waitForSeconds = new WaitForSeconds (1f / _frameCountPerSeconds);
			}

			yield return _waitForSeconds;

			// PingPong steps by _flag and reverses at the last and first frame, so three frames
			// show 0,1,2,1,0,1. Loop wraps forever. Clamp ends on the wrap with the last frame
			// still shown and without onCompleted. Once leaves the loop, hides the image and
			// raises onCompleted.
			if (_playMode == PlayMode.PingPong) {
				_spriteIndex += _flag;
				if (_flag == 1 && _spriteIndex == _currentSeq.Count - 1) {
					_flag = -1;
				} else if (_flag == -1) {
					if (_spriteIndex == 0) {
						_flag = 1;
					}
				}
			} else {
				_spriteIndex = (_spriteIndex + 1) % _currentSeq.Count;

				if (_playMode == PlayMode.Clamp) {
					if (_spriteIndex == 0) {
						yield break;
					}
				} else if (_playMode == PlayMode.Once) {
					if (_spriteIndex == 0) {
						break;
					}
				}
			}
		}

		image.enabled = false;
		Stop ();

		if (onCompleted != null) {
			onCompleted.Invoke ();
		}
	}
}
