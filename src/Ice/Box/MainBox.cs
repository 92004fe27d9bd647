/*
 * Adds nothing to BoxBase; every behaviour comes from the base class.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Ice.Box
{
    public class MainBox : BoxBase
    {
        
    }
}
