/*
 * An asset holding an ordered list of sprites. Sprites are only ever appended, and they are read
 * by index, so an out-of-range index throws.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SpriteSequence : ScriptableObject{

	[SerializeField]
	private List<Sprite> _sprites = new List<Sprite>();

	public void AddSprites(List<Sprite> sprites) {
		_sprites.AddRange (sprites);
	}

	public int Count{
		get {
			return _sprites.Count;
		}
	}

	public Sprite this [int index] { 
		get {
			return _sprites[index];
		}
	}
}
