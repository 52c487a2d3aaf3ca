using UnityEngine;

public class MyClassed : MonoBehaviour
{
	void Start()
	{
	}
	
	void Update()
	{
		
	}
}
