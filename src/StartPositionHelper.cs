/*
 * In the editor only, keeps this object at the board's lower-left corner and snaps its children to
 * whole x and z.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StartPositionHelper : MonoBehaviour
{
    public GameObject board;
    // Update is called once per frame
    void Update()
    {
        if (!Application.isPlaying)
        {
            //把StartPosition对齐board左下角
            this.transform.localPosition = new Vector3(-board.transform.localScale.x * 0.5f, 0f, -board.transform.localScale.z * 0.5f);
            //把子物体的local position转化成整数，防止地砖对齐不了
            foreach (Transform t in this.transform)
            {
                // FloorToInt rounds down, so 2.7 becomes 2 and -0.3 becomes -1; y is kept
                // unchanged.
                t.transform.localPosition = new Vector3(Mathf.FloorToInt(t.transform.localPosition.x), t.transform.localPosition.y, Mathf.FloorToInt(t.transform.localPosition.z));
            }
        }
    }
}
