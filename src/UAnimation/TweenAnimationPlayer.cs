/*
 * Component that stores named animation bunches and plays them on its own object, optionally
 * playing the default one at Start. Unity can't serialize the dictionary, so it is copied into two
 * parallel lists before saving and rebuilt from them after loading.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UAnimation
{
	public class TweenAnimationPlayer : MonoBehaviour, ISerializationCallbackReceiver
	{
		[SerializeField]
		private bool _autoPlay;
		[SerializeField]
		private string _defaultAnimation;


		[SerializeField, HideInInspector]
		private List<string> _keys = new List<string>();
		[SerializeField, HideInInspector]
		private List<TweenAnimationBunch> _bunches = new List<TweenAnimationBunch>();

		private Dictionary<string, TweenAnimationBunch> _animations = new Dictionary<string, TweenAnimationBunch>();

		private void Start()
		{
			if (_autoPlay)
				Play(_defaultAnimation);
		}

		/// <summary>
		/// Stops every tween on the object first, whereas AddPlay keeps running tweens going.
		/// </summary>
		public void Play(string name)
		{
			Tween.RemoveAllAnimations(this.gameObject);

			AddPlay(name);
		}

		public void AddPlay(string name)
		{
			if (string.IsNullOrEmpty(name))
				name = this._defaultAnimation;
			if(!_animations.ContainsKey(name))
			{
				Debug.LogError($"No animation existed : {name}");
				return;
			}
			_animations[name].Play(this.gameObject);
		}

		public void RemoveAllAnimations()
		{
			Tween.RemoveAllAnimations(this.gameObject);
		}

		public void AddOnCompleteEvent(string animationName, UnityAction action)
		{
			// Throws KeyNotFoundException for an unknown name, unlike AddPlay, which logs.
			_animations[animationName].onComplete.AddListener(action);
		}

		public void OnBeforeSerialize()
		{
			_keys.Clear();
			_bunches.Clear();
			foreach(var key in _animations.Keys)
			{
				_keys.Add(key);
				_bunches.Add(_animations[key]);
			}
		}

		public void OnAfterDeserialize()
		{
			_animations.Clear();
			// Keys and bunches are paired by index. A duplicate key makes Add throw.
			for (int i = 0; i < _keys.Count; i++)
			{
				_animations.Add(_keys[i], _bunches[i]);
			}
		}
	}
}
