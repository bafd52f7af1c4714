/*
 * Shakes this object's transform in the x-y plane for a time that decays from shakeAmount, then
 * puts it back where it started.
 */
using UnityEngine;

public class Screenshake : MonoBehaviour {

    public float shakeAmount = .7f;
    public float decreaseFactor = 1f;
    private float shake = 0;
    private Vector3 originalPosition;
    private bool shakeFinish = true;

  public void Shake()
  {
      // A shake that is still running keeps the rest position it saved.
      if (shakeFinish) originalPosition = transform.position;
      shake = shakeAmount;
      shakeFinish = false;
  }

  void Update () {
      if (shake > 0)
      {
          // Each frame starts from the rest position, so offsets never build up. With shakeAmount
          // 0.7 and decreaseFactor 1 the shake lasts about 0.7 seconds.
          transform.position = originalPosition;
          Vector3 temp = Random.insideUnitSphere * shake;
          transform.position += new Vector3(temp.x, temp.y, 0);
          shake -= Time.deltaTime * decreaseFactor;
      }
      else if (!shakeFinish)
      {
          shakeFinish = true;
          transform.position = originalPosition;
          shake = 0;
      }
  }
}
