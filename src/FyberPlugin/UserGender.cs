using UnityEngine;
using AOT;
using LitJson;

namespace FyberPlugin
{	
	/// <summary>
	/// UserGender class represents a list of acceptable user genders.
	/// </summary>
	public enum UserGender
	{
		/// <summary>
		/// Three gender values for targeting.
		/// </summary>
		male,
		female,
		other  //not specified
	}
}
