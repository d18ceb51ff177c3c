/*
 * MonoBehaviour whose Start and Update bodies are empty.
 */
using UnityEngine;

public class FieldTrap : MonoBehaviour
{
	void Start()
	{
	}

	void Update()
	{
	}
}
