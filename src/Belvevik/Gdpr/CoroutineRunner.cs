namespace Belvevik.Gdpr
{
	using UnityEngine;

	/// <summary>
	/// Just exists to provide a dynamic instance that can run coroutines
	/// </summary>
	public class CoroutineRunner : MonoBehaviour 
	{
	}
}
