/*
 * Asset wrapper that keeps one TweenSerialized value, created from the TweenData menu.
 */
using UnityEngine;

namespace UAnimation
{
	[CreateAssetMenu(menuName ="TweenData")]
	public class TweenDataObject : ScriptableObject
	{
		public TweenSerialized tweenData = new TweenSerialized();
	}
}
