/*
 * Empty MonoBehaviour component that declares no fields or methods.
 */
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Core;

namespace GameSparksModules
{
    public class Database : MonoBehaviour
    {
        
    }

}
