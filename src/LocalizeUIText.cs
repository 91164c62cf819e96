/*
 * Fills the required Text with strings from Localize, starting from the serialized key on Start.
 * Set(key) lets Localize find the module, and it changes the key and text only when the lookup
 * succeeds. The module overloads store the key first; if the value is null they log a warning and
 * leave the text unchanged.
 */
using ULocalization;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizeUIText : MonoBehaviour {
    
    [SerializeField]string _key = "";
    void Start()
    {
        ResetText();
    }

    public void ResetText(){
        Set(_key);
    }
    public string key{
        get{
            return _key;
        }
    }

    string GetValue(string moduleName,string key){
        return Localize.GetValueFromModule(moduleName,key);
    }

    public void Set(string key){
        string moduleName,value;
        if(Localize.TryGetValue(key,out value,out moduleName)){
            _key = key;
            GetComponent<Text>().text = value;
        }
    }

    public void Set(string moduleName,string key){
        _key = key;
        string value = GetValue(moduleName,key);
        if(value == null){
            Debug.LogWarningFormat("value not found for module:{0},key:{1}",moduleName,key);
            return;
        }
        GetComponent<Text>().text = value;
    }

    public void Set(string moduleName,string key,params object[] ps){
        _key = key;
        string value = GetValue(moduleName,key);
        if(value == null){
            Debug.LogWarningFormat("value not found for module:{0},key:{1}",moduleName,key);
            return;
        }
        // ps fill the {0}, {1} and later placeholders in the localized value.
        GetComponent<Text>().text = string.Format(value,ps);
    }
}
