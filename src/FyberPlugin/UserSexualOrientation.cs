using UnityEngine;
using AOT;
using LitJson;

namespace FyberPlugin
{	/// <summary>
	///  A list of acceptable user sexual orientations.
	/// </summary>
	public enum UserSexualOrientation {
		/// <summary>
		/// Orientation values for targeting, including unknown.
		/// </summary>
		straight,
		bisexual,
		gay,
		unknown
	}
}
