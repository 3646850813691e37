/*
 * MonoBehaviour base whose empty virtual Initialize and Shutdown are meant to be overridden by
 * subclasses.
 */
using UnityEngine;

public class sslConfigUnit : MonoBehaviour
{
	public sslConfigUnit() {}

	virtual public void Initialize()
	{
	}

	virtual public void Shutdown()
	{
	}
}
