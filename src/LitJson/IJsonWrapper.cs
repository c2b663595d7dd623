/*
 * A wrapper for a JSON value that is also an IList. The Is* flags report which kind of value it
 * holds, each Get/Set pair reads or replaces one kind, and SetJsonType changes the kind. ToJson
 * either returns the JSON text or writes it into a JsonWriter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

namespace LitJson
{
    public interface IJsonWrapper : IList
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
}
