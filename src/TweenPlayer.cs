/*
 * Builds and starts a tween on a target from serialized settings. An optional inherited
 * TweenDataObject supplies defaults, which the prefer* properties merge with this component's own
 * values. Play destroys any previous tween, chains duration, ease, delay and mode onto Tween.Make,
 * and applies the inherited actions and events and then its own. It then runs the tween forward or
 * backward. Each action is stored as a type name plus a list of method calls whose parameters are
 * kept as a type name and text, and these calls are replayed by reflection on the tween's action
 * object of that type.
 */
using UnityEngine;
using UAnimation;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using UnityEngine.Events;


public class TweenPlayer : MonoBehaviour {

	[SerializeField]
	private float _duration = 1;

	[SerializeField]
	private UAnimation.EaseFuncSelector _ease;

	[SerializeField]
	private float _delay;

	[SerializeField]
	private TweenMode _mode;

	[SerializeField]
	private float _timeScale = 1;

	[SerializeField]
	private bool _ignoreSystemTimeScale;

	[SerializeField]
	private Transform _coordiateSpace;

	[SerializeField]
	private bool _autoPlay;

	[SerializeField]
	private TweenDataObject _tweenInheritedData;

	[SerializeField]
	private List<TweenActionSerialized> _actions = new List<TweenActionSerialized>();

	[SerializeField]
	private List<TweenEventSerialized> _events = new List<TweenEventSerialized>();

	[SerializeField]
	private GameObject _target;

	private Tween _tween;

	void Start() {

		if (_autoPlay) {
			Play ();
		}
	}

	public void Play() {
		Play (false);
	}

	public void PlayInverse() {
		Play (true);
	}

	/// <summary>
	/// The mode comes from the inherited data whenever that data exists; this component's own mode
	/// is then ignored.
	/// </summary>
	public TweenMode preferTweenMode {
		get {
			if (_tweenInheritedData != null) {
				return _tweenInheritedData.tweenData.tweenMode;
			}
			return _mode;
		}
	}

	public float preferDuration {
		get {
			// The own duration wins unless it is exactly 0 and inherited data exists: own 0 with
			// inherited 2 gives 2, while own 0.5 gives 0.5.
			if (hasInheritedTweenData && _duration == 0) {
				return _tweenInheritedData.tweenData.duration;
			}
			return _duration;
		}
	}

	private Tween.EaseFunction preferEaseFunc {
		get { 
			if (hasInheritedTweenData) {
				// The inherited ease is used only when this component's selector holds no
				// function.
				if (!_ease.hasFunc) {
					return _tweenInheritedData.tweenData.easeFunction;
				}
			}
			return _ease.func;
		}
	}

	public float preferDelay {
		get { 
			if (hasInheritedTweenData) {
				// Delays add: an own delay of 0.2 with an inherited 0.3 gives 0.5.
				return _delay + _tweenInheritedData.tweenData.delay;
			}
			return _delay;
		}
	}

	public float delay {
		get { 
			return _delay;
		}
		set { 
			_delay = value;
		}
	}

	public float preferTimeScale{
		get { 
			if (hasInheritedTweenData) {
				// Time scales multiply: an own 2 with an inherited 0.5 gives 1.
				return _timeScale * _tweenInheritedData.tweenData.timeScale;
			}
			return _timeScale;
		}
	}

	void Play(bool inverse)
	{
		if (_target == null) {
			// The target falls back to this GameObject, and the assignment stays for later plays.
			_target = gameObject;
		}

		// The previous tween is destroyed so that each player drives only one tween at a time; the
		// condition uses Unity's existence test on objects.
		if (_tween) {
			GameObject.Destroy (_tween);
		}					


		var tween = Tween.Make (_target)
			.Duration (preferDuration)
			.Ease (preferEaseFunc)
			.Delay (preferDelay)
			.Mode (preferTweenMode);		

		tween.IgnoreSystemTimeScale (_ignoreSystemTimeScale).TimeScale (preferTimeScale);

		if (_coordiateSpace) {
			tween.SetMatrixSpace (_coordiateSpace);
		}


		// hasInheritedTweenData

		if (hasInheritedTweenData) {

			// Inherited action calls are replayed before this component's own calls, so the own
			// calls on the same action type run after them.
			for (var j = 0; j < _tweenInheritedData.tweenData.actionCount; ++j) {
				var action = _tweenInheritedData.tweenData.GetAction (j);
				var tweenAction = tween.GetAction (action.type);

				for (var i = 0; i < action.funcCount; ++i) {
					var func = action.GetFunc (i);
					func.InvokeAt (tweenAction);
				}
			}


			for (var i = 0; i < _tweenInheritedData.tweenData.eventSenderCount; ++i) {
				var sender = _tweenInheritedData.tweenData.GetEventSender (i);
				// The handler is looked up when the event fires, so listeners added after Play
				// still receive it, and names with no handler are ignored.
				tween.AddEvent (sender.time, () => {
					
					if(_eventHandlers.ContainsKey(sender.eventName)) {
						_eventHandlers[sender.eventName](sender);
					}
				});
			}
		}


		foreach (var action in _actions) {
			var tweenAction = tween.GetAction (action.type);

			for (var i = 0; i < action.funcCount; ++i) {
				var func = action.GetFunc (i);
				func.InvokeAt (tweenAction);
			}
		}

		// Tween.Events
		for (var i = 0; i < _events.Count; ++i) {
			var evt = _events [i];
			// evt is declared inside the loop body, so each closure keeps its own element.
			tween.AddEvent(evt.time, () => {
				evt.Invoke();
			});
		}


		if (inverse) {
			// An inverse play starts from the end of the merged duration and runs backward.
			tween.currentTime =  preferDuration;
			tween.GoInverse ();
		} else {
			tween.Go ();
		}


		_tween = tween;
	}

	public bool hasInheritedTweenData {
		get { 
			return _tweenInheritedData != null;
		}
	}

	#region action

	public float duration {
		get { 
			return _duration;
		}
		set {
			_duration = value;
		}
	}

	public int actionCount {
		get { 
			return _actions.Count;
		}
	}

	public bool RemoveAction(TweenActionSerialized ac) {
		return _actions.Remove (ac);
	}

	public TweenActionSerialized GetAction(int index) {
		return _actions [index];
	}

	public void AddAction(TweenActionSerialized action) {
		_actions.Add (action);
	}


	private Dictionary<string, System.Action<TweenEventSender>> _eventHandlers = new Dictionary<string, System.Action<TweenEventSender>>();

	#endregion

	#region event

	public int eventCount { 
		get {
			return _events.Count;
		}
	}

	public void AddEventListener(string eventName, System.Action<TweenEventSender> action)
	{
		// Dictionary.Add throws on a repeated name, so each event name can have only one listener.
		_eventHandlers.Add (eventName, action);
	}

	public bool RemoveEvent(TweenEventSerialized evt) {
		return _events.Remove (evt);
	}

	public void AddEvent(TweenEventSerialized evt) {
		_events.Add (evt);
	}

	public TweenEventSerialized GetEvent(int index) {
		return _events [index];
	}

	#endregion

	[System.Serializable]
	public class TweenEventSerialized{

		[SerializeField]
		private float _time;

		[SerializeField]
		private UnityEvent _event;

		public void Invoke() {
			_event.Invoke ();
		}

		public float time { 
			get {
				return _time;
			}
			set {
				_time = value;
			}
		}
	}

	[System.Serializable]
	public class TweenActionSerialized
	{
		[SerializeField]
		private string _typename;

		public int funcCount {
			get {
				return _funcs.Count;
			}
		}

		[SerializeField]
		private List<TweenFunc> _funcs = new List<TweenFunc>();

		public void RemoveFunc(TweenFunc func) {
			_funcs.Remove (func);
		}

		public void AddFunc(TweenFunc func) {
			_funcs.Add (func);
		}

		public TweenFunc GetFunc(int index) {
			return _funcs [index];
		}

		public Type type{ 
			get {
				if (_typename == null)
					return null;
				// The type is resolved from its stored assembly-qualified name and is null when
				// that name is unset.
				return Type.GetType (_typename);
			}
			set {
				_typename = value.AssemblyQualifiedName;
				// Stored calls are cleared because they refer to methods of the previous type.
				_funcs.Clear ();
			}
		}
	}

	[System.Serializable]
	public class TweenFunc {

		[SerializeField]
		private string _funcName;

		[SerializeField]
		private List<FuncParam> _params = new List<FuncParam> ();

		/// <summary>
		/// Finds the public method with this name whose parameter types match the stored values'
		/// runtime types, for example (Single, Vector3) for a float and a vector, and invokes it on
		/// obj with those values.
		/// </summary>
		public void InvokeAt(object obj) {
			var tp = obj.GetType ();
			var paraTypes = _params.Select (arg => {
				return arg.type;
			}).ToArray ();

			var memberInfo = tp.GetMethod (_funcName, paraTypes);

			var paras = _params.Select (arg => {
				return arg.value;
			}).ToArray ();

			memberInfo.Invoke (obj, paras);
		}

		public void Set (MethodInfo method) {
			_funcName = method.Name;
			var paras = method.GetParameters ();

			_params.Clear ();
			foreach (var para in paras) {
				var funcParam = new FuncParam ();
				// Each parameter gets its type's default instance, for example 0 for an int or a
				// zeroed vector.
				funcParam.value = Activator.CreateInstance (para.ParameterType);
				_params.Add (funcParam);
			}
		}

		public bool isValid{ 
			get {
				return !string.IsNullOrEmpty (_funcName);
			}
		}

		public string funcName {
			get {
				return _funcName;
			}
		}

		public int paramsCount {
			get {
				return _params.Count;
			}
		}

		public FuncParam GetParam (int index) {
			return _params [index];
		}
		
	}

	[System.Serializable]
	public class FuncParam : ISerializationCallbackReceiver{

		[SerializeField]
		private string _typename;

		[SerializeField]
		private string _json;

		/// <summary>
		/// Rebuilds value after loading. Primitives go through their static Parse(string), so the
		/// text "1.5" for a float gives 1.5f. Other types come from JSON. If the type cannot be
		/// resolved, an error is logged and value is not set.
		/// </summary>
		public void OnAfterDeserialize ()
		{
			var tp = Type.GetType (_typename);

			if (tp == null) {
				Debug.LogError ("Can not get type by name:" + _typename);
				return;
			}
			
			if (tp.IsPrimitive) {
				var mi = tp.GetMethod ("Parse",
					BindingFlags.Public | BindingFlags.Static,
					null,
					new Type[]{
						typeof(string)
					}, null);
				
				this.value = mi.Invoke (null, new object[]{ _json });
				return;
			}


			this.value = JsonUtility.FromJson (_json, tp);
		}

		public void OnBeforeSerialize ()
		{
			if (value == null) {
				_typename = "";
				return;
			}
			
			// The assembly-qualified name is stored so that Type.GetType can find the type again
			// across assemblies.
			_typename = value.GetType ().AssemblyQualifiedName;

			if (value.GetType ().IsPrimitive) {
				_json = value.ToString ();
				return;
			}

			_json = JsonUtility.ToJson (value);
		}

		/// <summary>
		/// Unity does not serialize this property; the two callbacks carry it through _typename and
		/// _json.
		/// </summary>
		public object value{ get; set; }

		public Type type{ 
			get { 
				if (value == null)
					return null;
				return value.GetType ();
			}
		}		
	}

}
