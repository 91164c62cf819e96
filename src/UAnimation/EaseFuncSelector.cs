/*
 * Chooses an easing function, either a public static method named and resolved by reflection or a
 * curve asset. It falls back to linear easing when neither is usable.
 */
using System;
using System.Linq;
using System.Reflection;

namespace UAnimation
{
    [Serializable]
    public class EaseFuncSelector
    {
        public bool codeImplements;
        public EaseCurve curve;
        public string funcLongName;
        
        /// <summary>
        /// Filled on first use only, so assemblies loaded later are never searched.
        /// </summary>
        static Assembly[] _assemblys;
        public static Assembly[] assemblys
        {
            get
            {
                if (_assemblys == null)
                {
                    _assemblys = AppDomain.CurrentDomain.GetAssemblies();
                }
                return _assemblys;
            }
        }

        public Tween.EaseFunction func
        {
            get
            {
                if (codeImplements)
                {
                    if (string.IsNullOrEmpty(funcLongName))
                        return new Tween.EaseFunction(Tween.EaseFunc.EaseLinear);
                    // Expects the assembly name, the full type name and the method name separated
                    // by slashes, as in MyGame/MyGame.Eases/InQuad. First throws when no loaded
                    // assembly has that name.
                    var names = funcLongName.Split('/');
                    if (names.Length < 3)
                        return new Tween.EaseFunction(Tween.EaseFunc.EaseLinear);
                    var assembly = assemblys.Where(arg => arg.GetName().Name == names[0]).First();
                    var type = assembly.GetType(names[1]);
                    var method = type == null ? null : type.GetMethod(names[2], BindingFlags.Static | BindingFlags.Public);

                    if (method == null)
                        return new Tween.EaseFunction(Tween.EaseFunc.EaseLinear);
                    // CreateDelegate throws if the method's signature doesn't match EaseFunction.
                    return (Tween.EaseFunction)Delegate.CreateDelegate(typeof(Tween.EaseFunction), method);
                }
                if (curve == null)
                    return new Tween.EaseFunction(Tween.EaseFunc.EaseLinear);
                return new Tween.EaseFunction(curve.Ease);
            }
        }

        public bool hasFunc
        {
            get
            {
                // True for a non-empty name even when the method can't be found; func then still
                // returns linear easing.
                return (codeImplements && !string.IsNullOrEmpty(funcLongName)) || curve != null;
            }
        }
    }

}
