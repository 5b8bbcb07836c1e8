using UnityEngine;
using AOT;
using LitJson;

namespace FyberPlugin
{	/// <summary>
	/// A list of acceptable user marital statuses.
	/// </summary>
	public enum UserMaritalStatus {
		/// <summary>
		/// Marital status values for audience targeting.
		/// </summary>
		single,
		relationship,
		married,
		divorced,
		engaged
	}
}
