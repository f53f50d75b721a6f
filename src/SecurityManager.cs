/*
 * Compares the configured appIdentifier with the running build's identifier and, on a mismatch,
 * destroys scriptsGameObject and quits.
 */
using UnityEngine;

public class SecurityManager : MonoBehaviour
{
	
	public GameObject scriptsGameObject;

	public string appIdentifier;
	
	private void Start()
	{
		Debug.Log(" $$$ appIdentifier : " + this.appIdentifier);
		Debug.Log(" $$$ Application.identifier : " + Application.identifier);
		if (this.appIdentifier != Application.identifier) 
		{
			Destroy(this.scriptsGameObject);
			Application.Quit();
		}
	}

	private void Update()
	{
	}

	
}
