/*
 * Destroys its own game object a set number of seconds after it wakes.
 */
using UnityEngine;

public class DestroyLayoutDungeon : MonoBehaviour
{
  public float timeout;

  private void Start()
  {
  }

  private void Update()
  {
  }

  private void Awake()
  {
    Destroy(base.gameObject, timeout);
  }
}
