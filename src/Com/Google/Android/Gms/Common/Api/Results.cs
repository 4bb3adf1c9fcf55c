/*
 * Declares C# shapes of a result carrying a status and of a callback receiving one.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api
{
	#region Interfaces

	public interface Result
	{

		Status getStatus ();

	}

	public interface ResultCallback<R> where R:Com.Google.Android.Gms.Common.Api.Result
	{

		void onResult(R arg_Result_1);

	}
	#endregion
}
