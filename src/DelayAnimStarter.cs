/*
 * In Awake, wraps each direct child that has an Animation in a new "_Parent" object. It then gives
 * that child a DelayAnim with a random start time and speed, so the children play the same clip
 * out of step. The new parent keeps the child's position as a stable anchor while the animation
 * moves the child.
 */
using UnityEngine;

public class DelayAnimStarter : MonoBehaviour {

    private AnimationState boneAnimState;
    public float minAnimSpeed = 0.5f;
    public float maxAnimSpeed = 2f;
    private Animation childAnim;

    void Awake()
    {
        for (int index = 0; index < transform.childCount; index++)
        {
            childAnim = transform.GetChild(index).gameObject.GetComponent<Animation>();
            if (childAnim != null)
            {
                //因为某个子节点出发的动作，可能不止改变了这个节点的transform,所以搞个父节点
                GameObject parentGo = new GameObject(transform.GetChild(index).name + "_Parent");
                // The new parent is added as the last child, so the loop reaches it later; it has
                // no Animation and is skipped.
                parentGo.transform.parent = transform;
                parentGo.transform.position = transform.GetChild(index).position;
                transform.GetChild(index).parent = parentGo.transform;
                // The next child has moved down to this index, so the loop looks at it next.
                index--;

                childAnim.playAutomatically = false;//重要
                childAnim.Stop();
                boneAnimState = childAnim[childAnim.clip.name];

                DelayAnim delayAnim = parentGo.transform.GetChild(0).gameObject.AddComponent<DelayAnim>();
                // The start time falls anywhere within one clip length, and the speed lies between
                // minAnimSpeed and maxAnimSpeed (0.5 to 2 by default).
                delayAnim.animStartTime = Random.Range(0, boneAnimState.length);
                delayAnim.animSpeed = Random.Range(minAnimSpeed, maxAnimSpeed);
            }
            
        }
    }
}
