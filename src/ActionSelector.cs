/*
 * Plays one of a list of named action ways on this GameObject, after giving a listener the chance
 * to inspect or change the choice. Select starts a coroutine that puts the name of the way at the
 * given index into an ActionSelectOp and passes it to onStartSelect. The coroutine yields on the
 * op when keepWaiting is true and stops if isCanceled is set. Otherwise it looks the way up again
 * by name, so a listener that rewrites selectName makes a different way play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

[AddComponentMenu("Action/Selector")]
public class ActionSelector : MonoBehaviour
{
	public System.Action<ActionSelectOp> onStartSelect;
	public int defauActionltIndex;

	[SerializeField]
	private ActionWayList _wayList;

	public void SelectDefault ()
	{
		StartCoroutine (_StartSelect (defauActionltIndex));
	}

	public void Select(int index)
	{
		StartCoroutine (_StartSelect (index));
	}

	IEnumerator _StartSelect (int index)
	{
		var op = new ActionSelectOp ();
		op.selectName = _wayList.GetWay (index).name;
		if (onStartSelect != null) {
			onStartSelect (op);
		}

		if (op.keepWaiting) {
			yield return op;
		}

		if (op.isCanceled)
			yield break;

		_wayList.FindWayByName (op.selectName).Play (this.gameObject);
	}

	public ActionWayList wayList {
		get {
			return _wayList;
		}
	}

}

public class ActionSelectOp:UIActionOp
{
	public string selectName;
}


[System.Serializable]
public class ActionWay
{
	public string name;
	public BaseAction action;
	public UnityEvent onStartPlay;

	public void Play (GameObject target)
	{
		if (action != null) {
			action.Play (target);
		}

		if (onStartPlay != null) {
			onStartPlay.Invoke ();
		}
	}
}

[System.Serializable]
public class ActionWayList
{
	[SerializeField]
	private List<ActionWay> _actionWays;

	public void AddNewActionWay ()
	{
		_actionWays.Add (new ActionWay ());
	}

	public int Count {
		get {
			return _actionWays.Count;
		}
	}

	public ActionWay GetWay (int index)
	{
		return _actionWays [index];
	}

	public void RemoveAt (int index)
	{
		_actionWays.RemoveAt (index);
	}

	/// <summary>
	/// Returns the first way whose name matches, so later ways with the same name are never found;
	/// returns null when no name matches.
	/// </summary>
	public ActionWay FindWayByName (string name)
	{
		for (var i = 0; i < _actionWays.Count; ++i) {
			if (_actionWays [i].name == name) {
				return _actionWays [i];
			}
		}

		return null;
	}
}
