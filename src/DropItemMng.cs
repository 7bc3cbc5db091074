/*
 * Starts a falling item's descent each time it is enabled. It resets triggerFlag so MofuMng
 * handles its next contact once. The drop speed depends on the difficulty and on how many items
 * have dropped so far.
 */
using UnityEngine;

public class DropItemMng : MonoBehaviour
{
    public string type;
    public int no, score;
    public bool triggerFlag;
    int dropSpeed;      // エサ降下速度

    private void OnEnable() {
        triggerFlag = true;

        // エサ降下速度
        if(GmMng.HardMode) {
            dropSpeed = 10;
        }
        else {
            // Normal mode speeds up in steps; for example, dropCnt 60 gives speed 5.
            if(GmMng.dropCnt < 20) {
                dropSpeed = 3;
            } else if(GmMng.dropCnt < 50) {
                dropSpeed = 4;
            } else if(GmMng.dropCnt < 80) {
                dropSpeed = 5;
            } else if(GmMng.dropCnt < 120) {
                dropSpeed = 6;
            } else if(GmMng.dropCnt < 200) {
                dropSpeed = 7;
            } else {
                dropSpeed = 8;
            }
        }

        iTween.MoveTo(gameObject, iTween.Hash("y", -7, "speed", dropSpeed, "delay", 0.1f, "easeType", iTween.EaseType.easeInCubic));
    }
}
