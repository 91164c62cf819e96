/*
 * Kinds of node in a JSON tree, numbered from 1 so that the default value 0 matches none of them.
 */
namespace Umeng
{
    public enum JSONNodeType
    {
        Array = 1,
        Object,
        String,
        Number,
        NullValue,
        Boolean,
        None,
    }
}
