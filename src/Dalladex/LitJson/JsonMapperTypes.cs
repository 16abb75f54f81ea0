/*
 * Holds a reflected member's info record, a state enum, and the delegate shapes for exporting to a
 * JsonWriter, importing values and creating wrappers.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Dalladex.LitJson
{
	internal struct PropertyMetadata
	{
		public MemberInfo Info;
		public bool       IsField;
		public Type       Type;
	}

	internal enum Condition
	{
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}

	public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
	/// <summary>
	/// The untyped forms take and return object, so one delegate type can hold converters for any
	/// value type.
	/// </summary>
	internal delegate void ExporterFunc (object obj, JsonWriter writer);
	public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
	internal delegate object ImporterFunc (object input);
	public delegate IJsonWrapper WrapperFactory ();
}
