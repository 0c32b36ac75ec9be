/*
 * Destroys this component as soon as it awakes, leaving its GameObject in place.
 */
using UnityEngine;

public class ShowTapsGenerator : MonoBehaviour {
  void Awake ()
  {
    Destroy(this);
  }
}
