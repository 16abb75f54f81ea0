/*
 * Declares the localization-source contracts and their enums; the bundle loader returns a Unity
 * object for a given path and asset type.
 */
using System;
using UnityEngine;

#pragma warning disable 162
namespace I2.Loc
{
	public interface ILanguageSource{
		LanguageSourceData SourceData{get;set;}
	}

	public interface IResourceManager_Bundles
	{
		UnityEngine.Object LoadFromBundle(string path, Type assetType);
	}

	public enum TranslationFlag : byte
	{
		/// <summary>
		/// The values are stored as a byte.
		/// </summary>
		Normal = 1, AutoTranslated = 2
	}

	public enum eLanguageDataFlags
	{
		/// <summary>
		/// The values are distinct powers of two, so they can be combined bitwise.
		/// </summary>
		DISABLED = 1, KEEP_LOADED = 2, NOT_LOADED = 4
	}

	public enum ePluralType
	{
		Zero, One, Two, Few, Many, Plural
	}

	public enum eSpreadsheetUpdateMode
	{
		None, Replace, Merge, AddNewTerms
	}
}
