/*
 * Shared types for a JSON reader, writer and object mapper: enums for token and value kinds, the
 * parser's grammar symbols, delegates for custom conversion between objects and JSON, and the
 * interface for a JSON value node. IJsonWrapper combines list and ordered-dictionary access, so
 * one node can act as an array or an object, and adds typed getters and setters for scalar values.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using LitJson;
namespace ULocalization.LitJson
{
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value,
    }

    /// <summary>
    /// The non-generic forms are internal and work on object values, while the public generic forms
    /// give a typed hook for one type.
    /// </summary>
    internal delegate void ExporterFunc(object obj, JsonWriter writer);
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

    internal delegate object ImporterFunc(object input);
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    /// <summary>
    /// Factory that produces a new IJsonWrapper node.
    /// </summary>
    public delegate IJsonWrapper WrapperFactory();

    public interface IJsonWrapper : IList, IOrderedDictionary
    {
        bool IsArray { get; }
        bool IsBoolean { get; }
        bool IsDouble { get; }
        bool IsInt { get; }
        bool IsLong { get; }
        bool IsObject { get; }
        bool IsString { get; }

        bool GetBoolean();
        double GetDouble();
        int GetInt();
        JsonType GetJsonType();
        long GetLong();
        string GetString();

        void SetBoolean(bool val);
        void SetDouble(double val);
        void SetInt(int val);
        void SetJsonType(JsonType type);
        void SetLong(long val);
        void SetString(string val);

        string ToJson();
        void ToJson(JsonWriter writer);
    }

    public enum JsonToken
    {
        None,
        ObjectStart,
        PropertyName,
        ObjectEnd,
        ArrayStart,
        ArrayEnd,
        Int,
        Long,
        Double,
        String,
        Boolean,
        Null,
    }

    public enum JsonType
    {
        None,
        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean,
    }

    /// <summary>
    /// Starting at 65536 puts every symbol above the range of char values, 0 to 65535, so one int
    /// can hold either a character or a grammar symbol without overlap.
    /// </summary>
    internal enum ParserToken
    {
        None = 65536,
        Number,
        True,
        False,
        Null,
        CharSeq,
        Char,
        Text,
        Object,
        ObjectPrime,
        Pair,
        PairRest,
        Array,
        ArrayPrime,
        Value,
        ValueRest,
        String,
        End,
        Epsilon,
    }

    /// <summary>
    /// Reflection data for one mapped member: its MemberInfo, whether it is a field rather than a
    /// property, and its declared type.
    /// </summary>
    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool IsField;
        public Type Type;
    }
}
