using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Core;
using GameSparks.Api.Messages;

namespace GameSparksModules
{
    /// <summary>
    /// Empty MonoBehaviour; attaching it adds no behaviour to its GameObject.
    /// </summary>
    public class Messages : MonoBehaviour
    {
    }

}
