/*
 * Finds the vector from an object to the ship along the shortest route on a stage whose edges
 * wrap. It builds the direct vector plus one candidate through each of the four edges and picks
 * the shortest. It keeps the direct vector unless switching changes the result by enough.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SpaceShipTrackingUtilities
{
    /// <summary>
    /// Compared against squared lengths, so it matches a distance of about 458 units.
    /// </summary>
    private const float MIN_DISTANCE_CONSTANT = 210000f;

    public static Vector2 GetDistanceVector(Transform shipTrans, Transform trans)
    {
        RectTransform stageTrans = Singleton<StageView>.Instance.GetTrans();

        List<Vector2> distanceVectors = GetListOfDistanceVectors(shipTrans, trans, stageTrans);
        return GetTheLowestDistance(distanceVectors);
    }

    private static List<Vector2> GetListOfDistanceVectors(Transform shipTrans, Transform trans, RectTransform stageTrans)
    {
        List<Vector2> vectors = new List<Vector2>();

        vectors.Add(shipTrans.position - trans.position);
        vectors.Add(GetDistanceForRightEdge(shipTrans, trans, stageTrans));
        vectors.Add(GetDistanceForLeftEdge(shipTrans, trans, stageTrans));
        vectors.Add(GetDistanceForTopEdge(shipTrans, trans, stageTrans));
        vectors.Add(GetDistanceForBottomEdge(shipTrans, trans, stageTrans));

        return vectors;
    }

    private static Vector2 GetDistanceForRightEdge(Transform shipTrans, Transform trans, RectTransform stageTrans)
    {
        // Leaves through the right edge and re-enters at the left: x is the direct x plus the
        // distance between the edges, and y is unchanged. The other three candidates add or
        // subtract the width or height in the same way. No candidate wraps both axes at once.
        return new Vector3(Utilities.GetRightEdgePosition(stageTrans, false), shipTrans.position.y) - trans.position +
                            (shipTrans.position - new Vector3(Utilities.GetLeftEdgePosition(stageTrans, false), shipTrans.position.y));
    }

    private static Vector2 GetDistanceForLeftEdge(Transform shipTrans, Transform trans, RectTransform stageTrans)
    {
        return new Vector3(Utilities.GetLeftEdgePosition(stageTrans, false), shipTrans.position.y) - trans.position +
                            (shipTrans.position - new Vector3(Utilities.GetRightEdgePosition(stageTrans, false), shipTrans.position.y));
    }

    private static Vector2 GetDistanceForTopEdge(Transform shipTrans, Transform trans, RectTransform stageTrans)
    {
        return new Vector3(shipTrans.position.x, Utilities.GetTopEdgePosition(stageTrans, false)) - trans.position +
                            (shipTrans.position - new Vector3(shipTrans.position.x, Utilities.GetBottomEdgePosition(stageTrans, false)));
    }

    private static Vector2 GetDistanceForBottomEdge(Transform shipTrans, Transform trans, RectTransform stageTrans)
    {
        return new Vector3(shipTrans.position.x, Utilities.GetBottomEdgePosition(stageTrans, false)) - trans.position +
                            (shipTrans.position - new Vector3(shipTrans.position.x, Utilities.GetTopEdgePosition(stageTrans, false)));
    }

    private static Vector2 GetTheLowestDistance(List<Vector2> vectors)
    {
        // The direct vector comes first and the comparison is strict, so ties keep it. Any wrapped
        // candidate differs from it by a full edge-to-edge span, so the final test keeps the
        // direct vector only when that span squared is under MIN_DISTANCE_CONSTANT. Example: edges
        // at -500 and 500, ship x 450, object x -450: direct x is 900 and the left candidate is
        // -100. The difference squared is 1,000,000, so -100 is returned.
        Vector2 smallestVector = vectors[0];

        foreach(Vector2 vect in vectors)
        {
            if(vect.sqrMagnitude < smallestVector.sqrMagnitude)
            {
                smallestVector = vect;
            }
        }

        return (smallestVector - vectors[0]).sqrMagnitude < MIN_DISTANCE_CONSTANT ? vectors[0] : smallestVector;
    }
}
