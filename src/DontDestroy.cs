/*
 * Marks its GameObject to survive scene loads once Start runs.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour
{
	void Start()
	{
		DontDestroyOnLoad (this.gameObject);
	}
	
	void Update()
	{
	
	}

}
