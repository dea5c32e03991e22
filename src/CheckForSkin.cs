/*
 * Sets a character model's skin material from the player's saved choice when the object wakes. The
 * object's tag picks which PlayerPrefs index to read, and that index picks one of five materials.
 * The larry and ragnar models get the material on every child Renderer. All other tags get it only
 * on the object's own Renderer.
 */
using UnityEngine;


public class CheckForSkin : MonoBehaviour
{
    public int skinNumber;

    public Material goldi;
    public Material mercenary;
    public Material original;
    public Material truePirate;
    public Material voidSkin;

    public void Awake()
    {
        // Tags with no case leave skinNumber at its serialized value. PlayerPrefs.GetInt returns 0
        // for a key that was never saved, which selects the original material.
        switch (gameObject.tag)
        {
            case "alari":
                skinNumber = PlayerPrefs.GetInt("alariStringIndex");
                break;
            case "scarlet":
                skinNumber = PlayerPrefs.GetInt("scarletStringIndex");
                break;
            case "ragnar":
                skinNumber = PlayerPrefs.GetInt("ragnarStringIndex");
                break;
            case "xterminate":
                skinNumber = PlayerPrefs.GetInt("xterminateStringIndex");
                break;
            case "larry":
                skinNumber = PlayerPrefs.GetInt("larryStringIndex");
                break;
            default:
                break;
        }
        if (gameObject.tag == "larry" || gameObject.tag == "ragnar")
        {
            Renderer[] children;
            // Passing true also collects Renderers on inactive children, so parts switched on
            // later already wear the skin.
            children = gameObject.transform.GetComponentsInChildren<Renderer>(true);
            foreach (Renderer rend in children)
            {
                                // Index mapping: 0 original, 1 goldi, 2 mercenary, 3 voidSkin, 4
                                // truePirate. Any other value, such as 7 or -1, falls back to
                                // original.
                                switch (skinNumber)
                {
                    case 0:
                        rend.material = original;
                        break;
                    case 1:
                        rend.material = goldi;
                        break;
                    case 2:
                        rend.material = mercenary;
                        break;
                    case 3:
                        rend.material = voidSkin;
                        break;
                    case 4:
                        rend.material = truePirate;
                        break;
                    default:
                        rend.material = original;
                        break;
                }
            }
        }
        else
        {
            // Same mapping as the child branch, applied only to the Renderer on this object.
            switch (skinNumber)
            {
                case 0:
                    GetComponent<Renderer>().material = original;
                    break;
                case 1:
                    GetComponent<Renderer>().material = goldi;
                    break;
                case 2:
                    GetComponent<Renderer>().material = mercenary;
                    break;
                case 3:
                    GetComponent<Renderer>().material = voidSkin;
                    break;
                case 4:
                    GetComponent<Renderer>().material = truePirate;
                    break;
                default:
                    GetComponent<Renderer>().material = original;
                    break;
            }
        }


    }

}
