/*
 * Contract for anything that returns a string value for a named parameter.
 */
using UnityEngine;

namespace I2.Loc
{
	public interface  ILocalizationParamsManager
	{
		string GetParameterValue( string Param );
	}
}
