using UnityEngine;


/// <summary>
/// Turns the camera around Y from device tilt, clamped to the starting yaw plus or minus
/// limiteRotateAngles, and pauses while the inventory is open.
/// </summary>
public class AccelerometerMoveCam : MonoBehaviour {

   float maxAngle;
   float minAngle;

   public Transform player;
   public Transform others;

   [SerializeField]
   float limiteRotateAngles = 45;
   [SerializeField]
   float speed = 1;

   [Range(0, 1)]
   public float sensitive;

   Vector3 homePos;

   bool inventory;

   void Awake() {
      // Limits are fixed in Awake from the starting yaw, e.g. yaw 0 and limit 45 give 45 and -45.
      maxAngle = transform.eulerAngles.y + limiteRotateAngles;
      minAngle = transform.eulerAngles.y - limiteRotateAngles;
   }

   void Start() {
      homePos = player.position;
   }

   void FixedUpdate() {
     
      if (inventory) {
         return;
      }

      // Tilt inside the sensitive dead zone on either side is ignored.
      if (Input.acceleration.x > sensitive || Input.acceleration.x < -sensitive) {
         transform.Rotate(new Vector3(0, Input.acceleration.x * Time.deltaTime * speed, 0));
      }

      // Clamping writes zero for X and Z, so any tilt on those axes is dropped. The yaw is
      // compared by its shortest turn from each limit, so it holds across 0 and 360.
      if (Mathf.DeltaAngle(maxAngle, transform.eulerAngles.y) > 0) {
         transform.eulerAngles = new Vector3(0, maxAngle, 0);
      } else if (Mathf.DeltaAngle(minAngle, transform.eulerAngles.y) < 0) {
         transform.eulerAngles = new Vector3(0, minAngle, 0);
      }

   }

   public void Inventory() {
      player.transform.SetParent(others);
      inventory = true;
   }

   public void LeaveInventory() {
      // The player only returns after a three-second delay.
      Invoke("Play", 3f);
   }

   void Play() {
      player.transform.SetParent(transform);
      player.transform.position = homePos;
      inventory = false;
   }

}
