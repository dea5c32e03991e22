using UnityEngine;

public class BoxAnimationBehaviour : MonoBehaviour
{
    public BoxType activeBox; // the box type wanted
    [SerializeField]
    private GameObject[] boxes = new GameObject[3]; // References all box GameObjects

    public Animator BoxAnimator; // Disginated Animator from active box

    [SerializeField]
    private GameObject BoxPopup; //the text pop up sytem
   
    // To travel Boxes
    public void setActiveBox(int i)
    {
        // i is cast straight to BoxType, so boxes must be ordered basic, rare, legendary.
        activeBox = (BoxType)i;
        CallBox();
    }

    // Select the right box based in int
    private void CallBox()
    {
        switch (activeBox)
        {
            case BoxType.basic: //box 1
                boxes[0].SetActive(true); boxes[1].SetActive(false); boxes[2].SetActive(false);
                BoxAnimator = boxes[0].GetComponent<Animator>();
                break;
            case BoxType.rare: //box 2
                boxes[0].SetActive(false); boxes[1].SetActive(true); boxes[2].SetActive(false);
                BoxAnimator = boxes[1].GetComponent<Animator>();
                break;
            case BoxType.legendary: //box 3
                boxes[0].SetActive(false); boxes[1].SetActive(false); boxes[2].SetActive(true);
                BoxAnimator = boxes[2].GetComponent<Animator>();
                break;
            // Any other value returns early, leaving the previous box shown and BoxAnimator
            // unchanged.
            default:
                return;
        }
    }
}
