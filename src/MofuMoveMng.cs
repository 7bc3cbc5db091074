/*
 * Moves the character sideways while the game is started, by mouse or touch drag. Update polls the
 * button state and calls its own private press, drag and release handlers. It then clamps this
 * object to the camera view and MofuObj to x between -3.2 and 3.2. A drag begins only when the
 * press lands on a collider. Each frame the character shifts by the pointer's x change since the
 * last frame and faces the way it moved.
 */
using UnityEngine;

public class MofuMoveMng : MonoBehaviour
{
    private bool isClicked = false;
    private Vector2 currentPoint;
    public GameObject MofuObj; // MofuObjを指定
    public MofuMng mofuMng; // スクリプトを指定

    void Update() {
        if(GmMng.startFlag) {
            // マウスドラッグ動作
            if(Input.GetMouseButtonDown(0)) {
                OnMouseDown();
            }
            if(Input.GetMouseButton(0)) {
                OnMouseDrag();
            }
            if(Input.GetMouseButtonUp(0)) {
                OnMouseUp();
            }

            Vector2 direction = new Vector2(Input.GetAxisRaw("Horizontal"), 0).normalized; // Horizontalは以前作ったものがなければ、矢印キーで移動

            Move(direction);
        }
    }

    private void OnMouseDown() {
        Vector3 camera_to_objScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, MofuObj.transform.position.z);
        Vector3 camera_to_objWorldPoint = Camera.main.ScreenToWorldPoint(camera_to_objScreenPoint);
        Vector2 cursorWorldPos = new Vector2(camera_to_objWorldPoint.x, camera_to_objWorldPoint.y);

        // Needs a collider under the pointer and a hit from a ray cast downward from it; otherwise
        // isClicked stays false and the drag is ignored.
        if(Physics2D.OverlapPoint(cursorWorldPos) && Physics2D.Raycast(cursorWorldPos, -Vector2.up)) {
            currentPoint = new Vector2(cursorWorldPos.x, cursorWorldPos.y);
            isClicked = true;
        }
    }

    private void OnMouseDrag() {
        if(!isClicked) return;

        Vector3 camera_to_objScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, MofuObj.transform.position.z);
        Vector3 camera_to_objWorldPoint = Camera.main.ScreenToWorldPoint(camera_to_objScreenPoint);
        Vector2 cursorWorldPos = new Vector2(camera_to_objWorldPoint.x, 0);

        // Movement is relative: a pointer at x 0.5 last frame and 0.8 now moves the character 0.3
        // to the right. The y comes from this object's own y, because cursorWorldPos.y is zero.
        MofuObj.transform.position = new Vector3(MofuObj.transform.position.x + (cursorWorldPos.x - currentPoint.x), gameObject.transform.position.y + (cursorWorldPos.y - 0), MofuObj.transform.position.z);

        // A dead zone of 0.01 leaves the facing unchanged on tiny moves; moving left sets scale x
        // to 1 and moving right sets it to -1.
        if(cursorWorldPos.x - currentPoint.x < -0.01) {
            MofuObj.transform.localScale = new Vector3(1, 1, 1);
        }
        else if(cursorWorldPos.x - currentPoint.x > 0.01) {
            MofuObj.transform.localScale = new Vector3(-1, 1, 1);
        }
        // Storing the new x makes the next frame's change relative to this frame.
        currentPoint = cursorWorldPos;

        UiMng.mng.gmMng.MofuAnimator.enabled = true;
    }

    private void OnMouseUp() {
        isClicked = false;
        // マウスを離した時の処理
        gameObject.transform.position = new Vector3(MofuObj.transform.position.x + 0.2f, gameObject.transform.position.y, gameObject.transform.position.z);

        UiMng.mng.gmMng.MofuAnimator.enabled = false;
    }


    private void Move(Vector3 direction) {
        // World-space corners of the visible area, from viewport (0,0) at bottom-left to (1,1) at
        // top-right.
        Vector2 min = Camera.main.ViewportToWorldPoint(new Vector3(0, 0));
        Vector2 max = Camera.main.ViewportToWorldPoint(new Vector3(1, 1));

        Vector3 pos = transform.position;
        pos.x = Mathf.Clamp(pos.x, min.x, max.x);
        pos.y = Mathf.Clamp(pos.y, min.y, max.y);

        transform.position = pos;

        // 画面右端
        if(MofuObj.transform.position.x > 3.2f) {
            MofuObj.transform.position = new Vector3(3.2f, MofuObj.transform.position.y, MofuObj.transform.position.z);
        }
        // 画面左端
        else if(MofuObj.transform.position.x < -3.2f) {
            MofuObj.transform.position = new Vector3(-3.2f, MofuObj.transform.position.y, MofuObj.transform.position.z);
        }
    }
}
