/*
 * Declares StorageLeaderBoard as an empty class with no members.
 */
using UnityEngine;
using Helpers;

namespace AssemblyCSharp
{
    public class StorageLeaderBoard
    {
    }
}
