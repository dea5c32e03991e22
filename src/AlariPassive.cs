/*
 * An animator state behaviour that overrides none of the state callbacks.
 */
using UnityEngine;

public class AlariPassive : StateMachineBehaviour
{
    
}
