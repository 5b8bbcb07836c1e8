using LitJson;
using AOT;
using UnityEngine;

namespace FyberPlugin
{
	/// <summary>
	/// A list of acceptable user connection types.
	/// </summary>
	public enum UserConnection {
		/// <summary>
		/// Connection types accepted for audience targeting.
		/// </summary>
		wifi,
		three_g
	};
}
