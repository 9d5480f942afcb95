/*
 * Answers position queries over the current platform's element map and drives the camera move and
 * sprite fades between platforms. Every query turns an element into a comparable world coordinate:
 * x and z come from its IsoTransform position (or simulated location), and y is floor times the
 * snap height, plus currentPlatform times yOffsetTiles snap heights, plus that platform's entry in
 * platformPositionOffsets. Two coordinates match when every axis differs by less than 0.3 and the
 * element is not tagged out of game. CamerasMove and FadePlatform run one frame step per call, and
 * callers repeat them until they signal completion; CamerasMove keeps its start values in fields
 * that camerasMoveFirstPass re-arms.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Assets.UltimateIsometricToolkit.Scripts.Utils;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using Assets.UltimateIsometricToolkit.Scripts.Models;

public partial class PELevelController : MonoBehaviour
{
	#region STATES MACHINE

	/// <summary>
	/// Each state is pinned to an explicit integer, from 0 to 3.
	/// </summary>
	private enum GroundStates
	{
		Wakable = 0,           // The player can walk on this tile
		Blokage = 1,           // The player can't walk on this tile
		NoGround = 2,           // Air
		Invalid = 3,             // Error
	};

	#endregion

	#region METHODS OLD
	//Obtenir un sol avec des objets dessus
	private List<PEElementInfo> GetBelowElements(PEElementInfo info, bool simulated)
	{
		// Targets the floor below at the same x and z. Example: snap y 0.5, floor 3, platform 1,
		// yOffsetTiles 10 and a platform offset of 2 give y = 2*0.5 + 1*10*0.5 + 2*0.5 = 7.
		Vector3 coord;
		if (simulated)
			coord = new Vector3 (info.GetSimulatedlocation ().x, (info.GetSimulatedFloor () - 1) * gameController.GetSnapDistances ().y + (currentPlatform * (yOffsetTiles * gameController.GetSnapDistances ().y)) + platformPositionOffsets [currentPlatform] * gameController.GetSnapDistances ().y, info.GetSimulatedlocation ().z);
		else
			coord = new Vector3 (info.gameObject.GetComponent<IsoTransform> ().Position.x, (info.Floor - 1) * gameController.GetSnapDistances ().y + (currentPlatform * (yOffsetTiles * gameController.GetSnapDistances ().y)) + platformPositionOffsets [currentPlatform] * gameController.GetSnapDistances ().y, info.gameObject.GetComponent<IsoTransform> ().Position.z);

		// Candidates are always compared by their real positions, even when info itself is
		// simulated.
		return GetInfosForCoordinate (coord, false);
	}

	//Obtenir un objet au dessus d'un sol
	private List<PEElementInfo> GetAboveElements(PEElementInfo info, bool simulatedInfo, bool simulatedAbove = true)
	{
		// Same y formula as the floor-below query, but with Floor + 1. simulatedAbove chooses
		// whether candidates are compared by their simulated or real positions.
		Vector3 coord;
		if (simulatedInfo)
			coord = new Vector3(info.GetSimulatedlocation().x, (info.GetSimulatedFloor() + 1) * gameController.GetSnapDistances().y + (currentPlatform * (yOffsetTiles * gameController.GetSnapDistances().y)) + platformPositionOffsets[currentPlatform] * gameController.GetSnapDistances().y, info.GetSimulatedlocation().z);
		else
			coord = new Vector3(info.gameObject.GetComponent<IsoTransform>().Position.x, (info.Floor + 1) * gameController.GetSnapDistances().y + (currentPlatform * (yOffsetTiles * gameController.GetSnapDistances().y)) + platformPositionOffsets[currentPlatform] * gameController.GetSnapDistances().y, info.gameObject.GetComponent<IsoTransform>().Position.z);

		return GetInfosForCoordinate(coord, simulatedAbove);
	}

	/// <summary>
	/// Single-result form of the floor-above query. It passes the tag filter on to
	/// GetInfoForCoordinate and compares candidates by real positions unless simulatedAbove is set.
	/// </summary>
	private PEElementInfo GetAboveElement(PEElementInfo info, bool simulatedInfo, bool simulatedAbove = false, string exclusionTag = "", bool inverseExclusion = false)
	{
		Vector3 coord;
		if (simulatedInfo)
			coord = new Vector3(info.GetSimulatedlocation().x, (info.GetSimulatedFloor() + 1) * gameController.GetSnapDistances().y + (currentPlatform * (yOffsetTiles * gameController.GetSnapDistances().y)) + platformPositionOffsets[currentPlatform] * gameController.GetSnapDistances().y, info.GetSimulatedlocation().z);
		else
			coord = new Vector3(info.gameObject.GetComponent<IsoTransform>().Position.x, (info.Floor + 1) * gameController.GetSnapDistances().y + (currentPlatform * (yOffsetTiles * gameController.GetSnapDistances().y)) + platformPositionOffsets[currentPlatform] * gameController.GetSnapDistances().y, info.gameObject.GetComponent<IsoTransform>().Position.z);

		return GetInfoForCoordinate(coord, simulatedAbove, exclusionTag, inverseExclusion);
	}

    //Fonction semblable à GetAboveElement mais prends en compte les casts
    private PEElementInfo GetInfoForCoordinate(Vector3 coordinate, bool simulated = false, string exclusionTag = "", bool inverseExclusion = false)
    {
        // The map is scanned in order and the first match wins, so the map's order decides which
        // of several elements on one cell is returned.
        foreach (PEElementInfo currentInfo in currentPlatformMap)
        {
            if (currentInfo != null)
            {
                Vector3 coord;
                if (simulated) 
                    coord = new Vector3(currentInfo.GetSimulatedlocation().x, currentInfo.GetSimulatedFloor() * gameController.GetSnapDistances().y + (currentPlatform * (yOffsetTiles * gameController.GetSnapDistances().y)) + platformPositionOffsets[currentPlatform] * gameController.GetSnapDistances().y, currentInfo.GetSimulatedlocation().z);
                else 
                    coord = new Vector3(currentInfo.gameObject.GetComponent<IsoTransform>().Position.x, currentInfo.Floor * gameController.GetSnapDistances().y + (currentPlatform * (yOffsetTiles * gameController.GetSnapDistances().y)) + platformPositionOffsets [currentPlatform] * gameController.GetSnapDistances().y, currentInfo.gameObject.GetComponent<IsoTransform>().Position.z);

                // Each axis has a 0.3 tolerance. A target y of 7.0 matches an element at 6.8 but
                // not one at 6.6.
                if (Mathf.Abs(coord.x - coordinate.x) < 0.3f &&
                    Mathf.Abs(coord.y - coordinate.y) < 0.3f &&
                    Mathf.Abs(coord.z - coordinate.z) < 0.3f &&
                    currentInfo.gameObject.tag != PEValuesMapping.TAG_OUT_OF_GAME) // Sous le joueur, les deux sont sur la même case
                {
                    // With no tag, the first match is returned. With a tag and inverseExclusion
                    // false, tagged matches are skipped and the first other match is returned.
                    // With inverseExclusion true, only a tagged match is returned; any other match
                    // falls through every branch and the scan goes on.
                    if (exclusionTag != string.Empty)    // Il y a une exclusion de tag, on la traite
                    {
                        if (inverseExclusion && currentInfo.tag == exclusionTag)
                        {
                            return currentInfo;
                        }
                        else if (currentInfo.tag == exclusionTag)   // On exclut le tag spécifié
                        {
                            continue;
                        }
                        else if (!inverseExclusion)
                        {
                            return currentInfo;
                        }
                    }
                    else
                    {
                        return currentInfo;
                    }
                }
            }
            else
            {
                // A null entry is only logged, and the scan continues with the next one.
                PEDebugUtils.LogError(GetType(), "Null info on currentPlatformMap. Current platform num : " + currentPlatform + " on chapter : " + gameController.GetCurrentChapterName());
            }
        }

        // Null is returned when no element matches, or when every match was filtered out by the
        // tag.
        return null;
    }

	/// <summary>
	/// Returns the first element whose tag is not in tags. An empty tags array returns the list's
	/// first element. An empty list, or a list where every element is tagged, returns null.
	/// </summary>
	private PEElementInfo GetFirstElementWithoutTag(List<PEElementInfo> list, string[] tags)
	{
		foreach (PEElementInfo info in list)
		{
			bool shouldReturn = true;

			foreach (string tag in tags)
			{
				if (info.tag == tag)
				{
					shouldReturn = false;
					break;
				}
			}

			if (shouldReturn)
				return info;
		}

		return null;
	}


	/// <summary>
	/// Collects every matching element rather than the first one, and returns an empty list when
	/// nothing matches.
	/// </summary>
	private List<PEElementInfo> GetInfosForCoordinate(Vector3 coordinate, bool simulated)
	{
		List<PEElementInfo> foundInfos = new List<PEElementInfo> ();

		foreach (PEElementInfo info in currentPlatformMap)
		{
			Vector3 coord;
			if (simulated)
				coord = new Vector3(info.GetSimulatedlocation().x, info.GetSimulatedFloor() * gameController.GetSnapDistances().y + (currentPlatform * (yOffsetTiles * gameController.GetSnapDistances().y)) + platformPositionOffsets[currentPlatform] * gameController.GetSnapDistances().y, info.GetSimulatedlocation().z);
			else
				coord = new Vector3(info.gameObject.GetComponent<IsoTransform>().Position.x, info.Floor * gameController.GetSnapDistances().y + (currentPlatform * (yOffsetTiles * gameController.GetSnapDistances().y)) + platformPositionOffsets[currentPlatform] * gameController.GetSnapDistances().y, info.gameObject.GetComponent<IsoTransform>().Position.z);

			if (Mathf.Abs(coord.x - coordinate.x) < 0.3f &&
				Mathf.Abs(coord.z - coordinate.z) < 0.3f &&
				Mathf.Abs(coord.y - coordinate.y) < 0.3f &&
				info.gameObject.tag != PEValuesMapping.TAG_OUT_OF_GAME)
			{
				foundInfos.Add (info);
			}
		}

		return foundInfos;
	}
	#endregion

	#region METHODS

	//Normalise les valeurs en tenant compte du plan dans lequel chaque objet est présent
	private Vector3 NormalizeCoordinate(PEElementInfo info, bool simulated = false)
	{
		// Uses the same y formula the queries apply to candidates, so its result can be compared
		// with them under the 0.3 tolerance.
		if (simulated)
			return new Vector3 (info.GetSimulatedlocation ().x, info.GetSimulatedFloor () * gameController.GetSnapDistances ().y + (currentPlatform * (yOffsetTiles * gameController.GetSnapDistances ().y)) + platformPositionOffsets[currentPlatform] * gameController.GetSnapDistances ().y, info.GetSimulatedlocation ().z);
		else
			return new Vector3 (info.gameObject.GetComponent<IsoTransform> ().Position.x, info.Floor * gameController.GetSnapDistances ().y + (currentPlatform * (yOffsetTiles * gameController.GetSnapDistances ().y)) + platformPositionOffsets[currentPlatform] * gameController.GetSnapDistances ().y, info.gameObject.GetComponent<IsoTransform> ().Position.z);
	}

	//Retourner tout les infos sur la plateforme courante
	private List<PEElementInfo> GetElementInfoForTag(string tag)
	{
		// Unity's null check on gameObject also skips elements whose object has been destroyed.
		List<PEElementInfo> infos = new List<PEElementInfo> ();

		foreach (PEElementInfo info in currentPlatformMap)
			if (info.gameObject != null)
				if (info.gameObject.tag == tag)
					infos.Add (info);

		return infos;
	}

	//Retourner les infos en fonction d'un flag(terrain statique)
	private List<PEElementInfo> GetElementInfoIsStatic(bool isStatic)
	{
		List<PEElementInfo> infos = new List<PEElementInfo> ();

		foreach (PEElementInfo info in currentPlatformMap)
			if (info.IsStatic() == isStatic)
				infos.Add (info);

		return infos;
	}

	//Retourner les infos en fonction d'un flag(obstacle)
	private List<PEElementInfo> GetElementInfoIsObstacle(bool isObstacle)
	{
		List<PEElementInfo> infos = new List<PEElementInfo> ();

		foreach (PEElementInfo info in currentPlatformMap)
			if (info.IsAnObstacle() == isObstacle)
				infos.Add (info);

		return infos;
	}

	//Retourner les objets presents dans un plan
	private List<PEElementInfo> GetElementInfoFloor(int floorNumber)
	{
		// Floor is compared as stored, so the platform's height offsets play no part here.
		List<PEElementInfo> infos = new List<PEElementInfo> ();

		foreach (PEElementInfo info in currentPlatformMap)
			if (info.Floor == floorNumber)
				infos.Add (info);

		return infos;
	}

	//Déplacement de la caméra
	private bool CamerasMove(int cameraIndex, bool instantMove)
	{
        // When another system moves the camera, the call reports the move as done at once and
        // re-arms the first pass, so a later move of its own captures fresh start values.
        if (thirdPartyCameraMove)
        {
            camerasMoveFirstPass = true;

            return true;
        }

        #region OPTION_3

        // The smooth move always takes this many seconds.
        float duration = 2f;

        // Vecteur de changement de plan en plan
        float offset = yOffsetTiles * gameController.GetSnapDistances().y;
        // Every child camera receives the same orthographic size.
        Camera[] tab = cameras.GetComponentsInChildren<Camera>();

        if (instantMove)
        {
            // Target = original position + camerasOffsets[index] + index*offset +
            // platformPositionOffsets[index]*snap y. For example, index 2, yOffsetTiles 10, snap y
            // 0.5 and a platform offset of 1 add 10.5 to y on top of the camera offset.
            cameras.GetComponent<IsoTransform>().Position = new Vector3(camerasOriginalPosition.x + camerasOffsets[cameraIndex].x, camerasOriginalPosition.y + camerasOffsets[cameraIndex].y + (offset * cameraIndex) + platformPositionOffsets[cameraIndex] * gameController.GetSnapDistances().y, camerasOriginalPosition.z + camerasOffsets[cameraIndex].z);
            foreach (Camera cam in tab)
                cam.orthographicSize = camerasSizes[cameraIndex];

            return true;
        }
        else
        {
            // Only the first call of a move records the start time, position, size (from the first
            // child camera) and every SpriteRenderer then present; later calls reuse these values.
            if (camerasMoveFirstPass)
            {
                camerasMoveStartTime = Time.time;
                camerasStartPosition = cameras.GetComponent<IsoTransform>().Position;
                camerasStartSize = cameras.GetComponentInChildren<Camera>().orthographicSize;
                spRends = FindObjectsOfType<SpriteRenderer>();

                camerasMoveFirstPass = false;
            }

            // Mathf.SmoothStep clamps t to the range 0 to 1. From 2 seconds on, the values
            // therefore sit exactly on their targets, which lets the exact position test below
            // succeed.
            float t = (Time.time - camerasMoveStartTime) / duration;

            float x = Mathf.SmoothStep(camerasStartPosition.x, camerasOriginalPosition.x + camerasOffsets[cameraIndex].x, t);
            float y = Mathf.SmoothStep(camerasStartPosition.y, camerasOriginalPosition.y + camerasOffsets[cameraIndex].y + (offset * cameraIndex) + platformPositionOffsets[cameraIndex] * gameController.GetSnapDistances().y, t);
            float z = Mathf.SmoothStep(camerasStartPosition.z, camerasOriginalPosition.z + camerasOffsets[cameraIndex].z, t);

            float size = Mathf.SmoothStep(camerasStartSize, camerasSizes[cameraIndex], t);

            cameras.GetComponent<IsoTransform>().Position = new Vector3(camerasStartPosition.x + (x - camerasStartPosition.x), camerasStartPosition.y + (y - camerasStartPosition.y), camerasStartPosition.z + (z - camerasStartPosition.z));
            float orthoSize = 0f;
            foreach (Camera cam in tab)
            {
                cam.orthographicSize = camerasStartSize + (size - camerasStartSize);
                orthoSize = cam.orthographicSize;
            }

            foreach (SpriteRenderer rend in spRends)
            {
                if (null != rend)
                {
                    // Renderers in the scene of the next platform fade from underTint to white as
                    // t goes from 0 to 1. platformList must hold an entry at currentPlatform + 1.
                    // The null check skips renderers destroyed since they were gathered.
                    if (rend.gameObject.scene.name == platformList[currentPlatform + 1])
                    {
                        Color tint = new Color(Mathf.SmoothStep(underTint.r, 1f, t), Mathf.SmoothStep(underTint.g, 1f, t), Mathf.SmoothStep(underTint.b, 1f, t));
                        rend.color = tint;
                    }
                }
            }

            // The move ends once position and size reach the target, which they do when t reaches
            // 1; the size is compared within float rounding, as the position is.
            if (cameras.GetComponent<IsoTransform>().Position == new Vector3(camerasOriginalPosition.x + camerasOffsets[cameraIndex].x, camerasOriginalPosition.y + camerasOffsets[cameraIndex].y + (offset * cameraIndex) + platformPositionOffsets[cameraIndex] * gameController.GetSnapDistances().y, camerasOriginalPosition.z + camerasOffsets[cameraIndex].z) &&
                Mathf.Approximately(orthoSize, camerasSizes[cameraIndex]))
            {
                // Re-arming here makes the next move record new start values.
                camerasMoveFirstPass = true;
                return true;
            }
        }
        #endregion

        // False tells the caller to call again on a later frame.
        return false;
	}

	//Pour faire une disparition fluide, il faut également desactivé les animations
	private void DisableAnimatorRecursively(GameObject obj)
	{
		// Walks depth first and disables the Animator on obj and on all of its descendants.
		if (null == obj)
			return;

		Animator animator = obj.GetComponent<Animator>();
		if (animator != null)
			animator.enabled = false;

		foreach (Transform child in obj.transform)
		{
			if (null == child)
				continue;

			DisableAnimatorRecursively(child.gameObject);
		}
	}

	private float FadePlatform(string platformName, bool fadeOut, float startTime, float duration)
	{
		// In boss fight mode no sprite is touched, and 0 is returned at once.
		if (gameController.IsBossFightModeOn())
			return 0f;

		// The preset alpha is 0 for a finished fade-out and 1 otherwise. It is what gets returned
		// when the scene has no sprites.
		float t = (Time.time - startTime) / duration;
		float fadeValue = (fadeOut && t > 1) ? 0f : 1f;

		// FindObjectsOfType returns every active object, not only scene roots.
		// GetComponentsInChildren also includes the object's own renderer, so a renderer can be
		// gathered several times; each visit writes the same alpha.
		foreach (GameObject rootGameObj in FindObjectsOfType(typeof(GameObject)))
		{
			if (rootGameObj.scene.name == platformName)
			{
				List<SpriteRenderer> sprites = new List<SpriteRenderer> ();

				// On récupère le sprite renderer
				SpriteRenderer theGameObjectRenderer = rootGameObj.GetComponent<SpriteRenderer> ();
				if (theGameObjectRenderer != null)
					sprites.Add (theGameObjectRenderer);

				// On récupère les sprites renderer des enfants
				SpriteRenderer[] tabRenderer = rootGameObj.GetComponentsInChildren<SpriteRenderer> ();
				if (tabRenderer.Length > 0)
					sprites.AddRange (tabRenderer);

				if (sprites.Count > 0)
				{
					foreach (SpriteRenderer sprite in sprites)
					{
						if (sprite != null)
						{
							if(fadeOut)
							{
								// On fade-out completion every sprite is deactivated and 0 is
								// returned, on this frame and the later ones.
								if(t > 1)
								{
									if(sprite.gameObject.activeSelf)
										sprite.gameObject.SetActive(false);

									continue;
								}

								// Alpha falls from 1 to 0 along a smooth curve; t = 0.5 gives 0.5.
								fadeValue = Mathf.SmoothStep(1f, 0f, t);
							}
							else
							{
								// A finished fade-in returns at the first sprite it finds, so the
								// other sprites keep the alpha they were given on earlier frames.
								if(t > 1)
								{
									return 1f;
								}

								fadeValue = Mathf.SmoothStep(0f, 1f, t);
							}



							// On met à jour la couleur du renderer avec le fade
							sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, fadeValue);
						}
					}
				}
			}
		}

		// Returns the alpha applied last, which is 0 after a complete fade-out and 1 after a
		// complete fade-in.
		return fadeValue;
	}

    //Renvois un vecteur donnant le chemin le plus court entre deux éléments de la carte
    private Vector3 ReturnDirection(PEElementInfo center, PEElementInfo candidat, bool simulated)
    {
        // Takes absolute x and z and zeroes y, giving a horizontal unit vector from the candidate
        // toward the center. The center always uses its real position. Center (3,2) and candidate
        // (3,5) give (0,0,-1). Identical positions normalize to the zero vector.
        Vector3 coordCenter = new Vector3(Mathf.Abs(center.gameObject.GetComponent<IsoTransform>().Position.x), 0, Mathf.Abs(center.gameObject.GetComponent<IsoTransform>().Position.z));
        Vector3 coordCandidat;
        if (simulated)
            coordCandidat = new Vector3(Mathf.Abs(candidat.GetSimulatedlocation().x), 0, Mathf.Abs(candidat.GetSimulatedlocation().z));
        else
            coordCandidat = new Vector3(Mathf.Abs(candidat.gameObject.GetComponent<IsoTransform>().Position.x), 0, Mathf.Abs(candidat.gameObject.GetComponent<IsoTransform>().Position.z));


        Vector3 distanceVector = coordCenter - coordCandidat;
        return Vector3.Normalize(distanceVector);
    }

	private bool LEThanCharacterMoveRA(PERenderAction renderAction)
	{
		// True when the action's order is not later than characterMoveOrder.
		return renderAction.GetActionOrder() <= characterMoveOrder;
	}

	#endregion
}
