/*
 * Plays a named sprite sequence on the SpriteRenderer of this GameObject, using the same coroutine
 * and play modes as the Image-based animator. Frame timing has two modes: a fixed number of frames
 * per second, or a number of whole sequences per second. The wait is cached in _waitForSeconds and
 * rebuilt by Play and by every timing setter. The current sequence's name is kept so that a
 * replaced sequence list can resolve it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

public class SpriteRendererAnimation : MonoBehaviour {

	[SerializeField]
	private List<SpriteSequence> _sequences = new List<SpriteSequence>();

	private SpriteSequence _currentSeq;
	private string _currentSeqName;
	private int _spriteIndex;

	public enum FrameRateControlType {
		FramePerSeconds,
		SequencePerSeconds
	}

	[SerializeField]
	private FrameRateControlType _frameRateControlType;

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

	[SerializeField]
	private int _sequenceCountPerSeconds = 1;

	public UnityEvent onCompleted;

	private Coroutine _updateCoroutine;

	private int _flag = 1;				// 作用于 PingPong 模式

	private SpriteRenderer _spriteRenderer;

	private WaitForSeconds _waitForSeconds ;

	void OnEnable() {
		if (_autoPlay && SequenceCount > 0) {
			Play(_sequences[0].name, _playMode);
		}
	}

	public List<SpriteSequence> sequences {
		get {
			return _sequences;
		}
		set { 
			_sequences = value;
			// Looks the current sequence up by its stored name in the new list, giving null if the
			// name is absent; a running coroutine reads _currentSeq on every step.
			_currentSeq = FindSequence (_currentSeqName);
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

		spriteRenderer.enabled = true;

		_playMode = mode;
		_currentSeqName = seqName;
		_currentSeq = FindSequence (seqName);

		if (_currentSeq == null) {
			Debug.LogError ("Can not find sequence by name = " + seqName);
			return;
		}

		// The wait is rebuilt after _currentSeq is set because in SequencePerSeconds mode it
		// depends on that sequence's frame count.
		RebuildWaitForSeconds();

		Stop ();

		_spriteIndex = 0;
		_flag = 1;

		Debug.LogFormat ("{0} Play {1}, mod = {2}", this, seqName, mode);

		_updateCoroutine = StartCoroutine (_Update ());
	}

	public void Stop() {
		if (_updateCoroutine == null) {
			return;
		}

		StopCoroutine (_updateCoroutine);
		_updateCoroutine = null;
	}

	public void SetSprite(string seqname, int index) {
		var spriteSeq = FindSequence (seqname);
		// Sets one frame directly without stopping playback, so a running coroutine overwrites it
		// on its next step.
		var sprite = spriteSeq [index];
		spriteRenderer.sprite = sprite;
	}

	private SpriteRenderer spriteRenderer {
		get { 

			if (_spriteRenderer == null) {
				_spriteRenderer = GetComponent<SpriteRenderer>();
			}
			return _spriteRenderer;
		}
	}

	public FrameRateControlType frameRateControlType{
		get {
			return _frameRateControlType;
		}
		set { 
			_frameRateControlType = value;
			RebuildWaitForSeconds ();
		}
	}

	public int frameCountPerSeconds{ 
		get {
			return _frameCountPerSeconds;
		}
		set { 
			_frameCountPerSeconds = value;

			if (_frameCountPerSeconds <= 0) {
				_frameCountPerSeconds = 1;
			}
			RebuildWaitForSeconds();
		}
	}

	public int sequencePerSeconds {
		get {
			return _sequenceCountPerSeconds;
		}
		set {
			if (value < 0) {
				// Negative rates become 0. In SequencePerSeconds mode that gives a null wait, so
				// the sprite advances every rendered frame.
				value = 0;
			}
			_sequenceCountPerSeconds = value;
			RebuildWaitForSeconds ();
		}
	}

	void RebuildWaitForSeconds() {		
		if (_frameRateControlType == FrameRateControlType.FramePerSeconds) {
			_waitForSeconds = new WaitForSeconds (1f / _frameCountPerSeconds);
		} else {
			if (_sequenceCountPerSeconds == 0 || _currentSeq == null) {
				_waitForSeconds = null;
			} else {
				// The wait is one sequence period split over its frames: 10 frames at 2 sequences
				// per second gives 1/(10×2) = 0.05 s per frame. A zero rate or no sequence gives
				// null, and yielding null resumes on the next frame.
				_waitForSeconds = new WaitForSeconds (1 / ((float)_currentSeq.Count * _sequenceCountPerSeconds));
			}
		}
	}

	WaitForSeconds waitForSeconds {
		get {
			return _waitForSeconds;
		}
	}

	IEnumerator _Update() {

		while (true) {
			spriteRenderer.sprite = _currentSeq [_spriteIndex];

			yield return waitForSeconds;

			// PingPong reverses at the last and first index, so three frames show 0,1,2,1,0,1.
			// Clamp stops without onCompleted. Once hides the renderer and raises onCompleted.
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

		spriteRenderer.enabled = false;

		Stop ();

		if (onCompleted != null) {
			onCompleted.Invoke ();
		}
	}

}
