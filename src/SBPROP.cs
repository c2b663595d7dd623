/*
 * Holds one key/value property with a numeric ID and writes it out as JSON text by hand. All
 * whitespace is removed from the key at construction. valueToJson formats bools, ints, floats,
 * Vector3s, int lists and strings, and writes floats in invariant culture so the decimal separator
 * is always a dot.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using System.Text.RegularExpressions;

public class SBPROP {

    private uint    _id;
    private string  _key;
    private object  _value;


    public SBPROP( uint id, string key, object value ) {
        _id     = id;
        _key    = Regex.Replace( key, @"\s+", string.Empty );   // strip all whitespace from name
        _value  = value;
    }

    public uint     id      { get { return _id; } }
    public string   key     { get { return _key; } }
    public object   value   { get { return _value; } }

    public string   toJson( bool onlyValuePair = false ) {
        if( !onlyValuePair ) {
            // The full form for key score, value 5 and ID 3 is {"score":5,"_id":3}. The value-pair
            // form ends with a comma for the caller to join pairs.
            return "{\"" + _key + "\":" + valueToJson() + ",\"_id\":" + _id + "}";
        } else {
            return "\"" + _key + "\":" + valueToJson() + ",";
        }
    }

    private string valueToJson() {

        if( _value is bool ) {
            return ( (bool)_value ) ? "true" : "false";
        } else if( _value is int ) {
            return _value + string.Empty;
        } else if( _value is float ) {
            return ((float)_value).ToString( CultureInfo.InvariantCulture );
        } else if( _value is UnityEngine.Vector3 ) {
            // A Vector3 becomes one quoted string of comma-separated components, not a JSON array.
            string temp = "\"";
            temp += ((UnityEngine.Vector3)_value).x.ToString( CultureInfo.InvariantCulture ) + ",";
            temp += ((UnityEngine.Vector3)_value).y.ToString( CultureInfo.InvariantCulture ) + ",";
            temp += ((UnityEngine.Vector3)_value).z.ToString( CultureInfo.InvariantCulture );
            temp += "\"";
            return temp;
        } else if( _value is List<int> ) {
            string temp = "[";
            foreach( int value in (List<int>)_value ) {
                // A comma is added before every element except the first, since only the opening
                // bracket precedes it, so an empty list gives [].
                if( temp.Length > 1 ) {
                    temp += ",";
                }
                temp += value;
            }
            temp += "]";
            return temp;
        } else if( _value is string ) {
            return "\"" + (string)_value + "\"";
        }
        return "UNKOWN DATA TYPE!";
    }
}
