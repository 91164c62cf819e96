/*
 * Stores method calls in serialized form and replays them: a target object, a method name and a
 * list of typed parameters. FuncParamPersistent converts each parameter value to text, JSON or an
 * object reference before serialization and rebuilds the value after deserialization.
 * FunctionPersistent resolves the method by name and parameter types on the target at call time
 * and invokes it. FunctionGroupPersistent runs a list of these in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Serialization;

namespace UDesign
{
    /// <summary>
    /// A manager to manage many persistent functions , also they are Serializeable.
    /// </summary>
    [Serializable]
    public class FunctionGroupPersistent
    {
        [SerializeField]
        private List<FunctionPersistent> _actions = new List<FunctionPersistent>();

        public void Invoke()
        {
            // Runs in list order; each call catches its own exceptions, so one failing function
            // does not stop the rest.
            for (int i = 0; i < _actions.Count; ++i)
            {
                _actions[i].Invoke();
            }
        }

        public int Count { get { return _actions.Count; } }

        public void Add(FunctionPersistent func)
        {
            _actions.Add(func);
        }

        public void Clear()
        {
            _actions.Clear();
        }

        public FunctionPersistent Get(int index)
        {
            // Indexes the list directly, so an index outside 0..Count-1 throws.
            return _actions[index];
        }
    }

    /// <summary>
    /// A centralized manager for a persistent function which suppoprt serializeable function parameter invoke.
    /// </summary>
    [Serializable]
    public class FunctionPersistent
    {
        [SerializeField]
        private UnityEngine.Object _target;
        [SerializeField]
        private string _funcName; // Full function name

        [SerializeField]
        private List<FuncParamPersistent> _paramsPersistent;

        /// <summary>
        /// Filled from the parameter list on the first Invoke and reused afterwards, so later
        /// changes to parameter values are not picked up.
        /// </summary>
        private object[] _paramsRaw;
        private Type[] _paramsType;

        public void Invoke()
        {
            if (this._paramsRaw == null)
            {
                _paramsRaw = this._paramsPersistent.Select(arg => arg.value).ToArray();
                _paramsType = this._paramsPersistent.Select(arg => arg.type).ToArray();
            }

            try
            {
                // Looking the method up by name and exact parameter types selects the right
                // overload. The lookup is repeated on every call.
                var method = _target.GetType().GetMethod(_funcName, _paramsType);
                method.Invoke(_target, _paramsRaw);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Debug.LogError("Invoke method failed:" + _funcName);
            }
        }
    }

    /// <summary>
    /// A class can serilazed a normal type, it supposted:  1. UnityObject reference type(Not support compounded type), 2. primitive type, 3: string type and, 5: compounded type(Must Serializable)
    /// </summary>
    [Serializable]
    public class FuncParamPersistent : ISerializationCallbackReceiver
    {
        [SerializeField]
        private string _typename;
        [SerializeField]
        private string _json; // Primitive type and other standard serializable type.
        [SerializeField]
        private UnityEngine.Object _refValue;// GameObject, component, Asset.

        /// <summary>
        /// Not serialized itself; OnBeforeSerialize copies it into _json or _refValue and
        /// OnAfterDeserialize rebuilds it.
        /// </summary>
        public object value { get; set; }

        public Type type
        {
            get
            {
                return TypeInternalUtil.GetType(_typename);
            }
            set
            {
                // Setting the type resets the value to that type's default, so the type must be
                // set before the value.
                _typename = value.AssemblyQualifiedName;
                this.value = TypeInternalUtil.GetDefaultValue(value);
            }
        }

        public void OnAfterDeserialize()
        {
            Type type = TypeInternalUtil.GetType(_typename);
            if (type == null) // Type can not be reflectived.
            {
                return;
            }
            if (type.IsPrimitive)
            {
                // Primitives are parsed back through their static Parse(string). Example: Int32
                // with _json "42" gives 42, and a parse failure gives the type's default.
                var method = type.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(string) }, null);
                try
                {
                    value = method.Invoke(null, new object[] { _json });
                }
                catch (Exception)
                {
                    value = TypeInternalUtil.GetDefaultValue(type);
                }
            }
            else
            {
                if (type == typeof(string))
                {
                    // Strings are stored raw in _json, not as JSON.
                    value = _json;
                }
                else if (type.IsSubclassOf(typeof(UnityEngine.Object)))
                {
                    // Unity objects come back from the serialized reference; _json is not used for
                    // them.
                    value = _refValue;
                }
                else
                {
                    // Any other type is rebuilt from JSON, so it has to be a type JsonUtility can
                    // handle.
                    value = JsonUtility.FromJson(_json, type);
                }
            }
        }

        public void OnBeforeSerialize()
        {
            Type type = this.type;
            if (type == null)
            {
                Debug.LogWarning("type is null");
                _json = null;
                return;
            }

            if (type.IsPrimitive) // Boolean, Byte, SByte, Char, Decimal, Double, Single, Int32, UInt32, Int64, UInt64, Int16, UInt16, IntPtr and UIntPtr
            {
                if (value == null)
                {
                    // A null primitive is replaced by its default first, so ToString has a value
                    // to work on.
                    value = TypeInternalUtil.GetDefaultValue(type);
                }
                _json = value.ToString();
            }
            else if (type.IsSubclassOf(typeof(UnityEngine.Object)))
            {
                _refValue = (UnityEngine.Object)value;
            }
            else if (type == typeof(string))
            {
                _json = (string)value;
            }
            else // The others consider as a struct or class type.
            {
                _json = JsonUtility.ToJson(value);
            }
        }
    }

    public static class TypeInternalUtil
    {
        private static string[] _assemblys = new string[] { "Assembly-CSharp", "Assembly-CSharp-firstpass" };
        private static char[] _sepa = new char[] { ',' };

        /// <summary>
        /// Null or empty names give null; other names are resolved by Type.GetType, which accepts
        /// the assembly-qualified name stored by the type setter.
        /// </summary>
        public static Type GetType(string typename)
        {
            if (string.IsNullOrEmpty(typename))
            {
                return null;
            }
            return Type.GetType(typename);
        }

        /// <summary>
        /// Value types and types with a public parameterless constructor get a new instance, so
        /// Int32 gives 0. Other types give null; string has no such constructor and so gives null.
        /// </summary>
        public static object GetDefaultValue(Type type)
        {
            object ret = null;
            var typeConstructor = type.GetConstructor(Type.EmptyTypes);
            if (type.IsValueType || typeConstructor != null)
            {
                ret = Activator.CreateInstance(type);
            }
            return ret;
        }
    }
}
