/*
 * Follows a slide from an ice tile, cell by cell in slideDirection, to the first tile that is not
 * ice ground, counting the extra ice tiles passed.
 */
using Assets.UltimateIsometricToolkit.Scripts.Utils;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using UnityEngine.UI;
public partial class PELevelController : MonoBehaviour{
    #region maps

    PEElementInfo ReturnIceEndSlide(Vector3 slideDirection, PEElementInfo firstIceGround, ref int numberOfTiles) {
        PEElementInfo newElement = GetInfoForCoordinate(firstIceGround.GetComponent<IsoTransform>().Position + slideDirection);
        if (newElement != null) {
            if (newElement.tag != PEValuesMapping.TAG_ICE_GROUND) 
                return newElement;
            numberOfTiles++;
            return ReturnIceEndSlide(slideDirection, newElement, ref numberOfTiles);
        }
        // Leaving the map gives null, though numberOfTiles keeps the tiles counted so far.
        return null;
    }
    #endregion
}
