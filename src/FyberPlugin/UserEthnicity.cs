using UnityEngine;
using AOT;
using LitJson;

namespace FyberPlugin
{
	/// <summary>
	/// A list of acceptable ethnicities.
	/// </summary>
	public enum UserEthnicity
	{
		/// <summary>
		/// Ethnicity values for targeting, with other as the catch-all.
		/// </summary>
		asian,
		black,
		hispanic,
		indian,
		middle_eastern,
		native_american,
		pacific_islander,
		white,
		other
	}
}
