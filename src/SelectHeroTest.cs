/*
 * Each frame it checks how far the panel's clip centre has moved on x, and when it passes ±150 it
 * destroys every child of the "UIGrid" child and moves both the transform and the clip centre back
 * to the origin.
 */
using UnityEngine;

public class SelectHeroTest : MonoBehaviour
{
    private UIPanel panel;
    // Use this for initialization
    void Start()
    {
        panel = this.gameObject.GetComponent<UIPanel>();
    }

    // Update is called once per frame
    void Update()
    {
        if (panel != null)
        {
            // The threshold is on the horizontal clip centre only. The width and height are kept
            // when it is reset below.
            if (panel.clipRange.x > 150.0f || panel.clipRange.x < -150.0f)
            {
                Transform grid = gameObject.transform.FindChild("UIGrid");
                if (grid)
                {
                    int count = grid.GetChildCount();
                    for (int i = 0; i < count; i++)
                    {
                        // Destroy is deferred to the end of the frame, so the child count read
                        // before the loop stays valid throughout.
                        Transform child = grid.GetChild(i);
                        if (child)
                        {
                            Destroy(child.gameObject);
                        }
                    }
                }

                transform.localPosition = new Vector3(0, 0, 0);
                panel.clipRange = new Vector4(0, 0, panel.clipRange.z, panel.clipRange.w);
            }
        }
    }

}
