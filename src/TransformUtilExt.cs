/*
 * Converts a world position into a RectTransform's local coordinates. It projects the position to
 * screen space with Camera.main, then maps it back into the rect's plane with the same camera. The
 * overloads differ only in taking a transform's position or a raw point.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class TransformUtilExt
{
    public static Vector2 CalculateLocalPositionInRect(RectTransform target,RectTransform rect){
        Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main,target.position);
        Vector2 resultPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect,screenPos,Camera.main,out resultPos);
        return resultPos;
    }

    public static Vector2 CalculateLocalPositionInRect(Vector2 position,RectTransform rect){
        Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main,position);
        Vector2 resultPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect,screenPos,Camera.main,out resultPos);
        return resultPos;
    }
}
