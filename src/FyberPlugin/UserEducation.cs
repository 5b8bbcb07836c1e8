using UnityEngine;
using AOT;
using LitJson;

namespace FyberPlugin
{
	/// <summary>
	///A list of acceptable user education levels.
	/// </summary>
	public enum UserEducation
	{
		/// <summary>
		/// Education levels for targeting; other and none are separate values.
		/// </summary>
		other,
		none,
		high_school,
		in_college,
		some_college,
		associates,
		bachelors,
		masters,
		doctorate
	}
}
