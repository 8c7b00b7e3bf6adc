/*
 * Extension helpers for Unity objects: component lookups that add a missing component or climb to
 * parents, name searches down the hierarchy, layer and sorting changes applied to a whole subtree,
 * reparenting, and per-axis edits of positions, anchors, pivots and sizes. Most overloads only
 * unwrap a GameObject, Component or Transform and call one core method, so the behaviour lives in
 * a few places such as AddChild(Transform, Transform), SetLayerAll(GameObject, int) and
 * FindTransDeepRecursively. A few helpers read game data tables to turn dungeon levels into
 * localized text and to decide whether a character may equip an item. The class holds no fields.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public static class MethodExtensionForMonoBehaviourTransform
{
    /// <summary>
    /// Returns the T already on the object or adds one when there is none, so callers get a
    /// component without checking first; the GameObject and Transform overloads below do the same.
    /// </summary>
    public static T GetOrAddComponent<T> ( this Component child ) where T : Component
    {
        T result = child.GetComponent<T> ();
        if ( result == null )
        {
            result = child.gameObject.AddComponent<T> ();
        }

        return result;
    }

    public static T GetOrAddComponent<T> ( this GameObject child ) where T : Component
    {
        T result = child.GetComponent<T> ();
        if ( result == null )
        {
            result = child.AddComponent<T> ();
        }

        return result;
    }

    public static T GetOrAddComponent<T> ( this Transform child ) where T : Component
    {
        T result = child.GetComponent<T> ();
        if ( result == null )
        {
            result = child.gameObject.AddComponent<T> ();
        }

        return result;
    }

    /// <summary>
    /// The object's own T is checked before the parent is asked, so the search climbs one level at
    /// a time and gives null once a root without T is passed.
    /// </summary>
    public static T GetComponentInParent<T> ( this Component child ) where T : Component
    {
        T result = child.GetComponent<T> ();
        if ( result == null )
        {
            if ( child.transform.parent != null )
            {
                return child.transform.parent.GetComponentInParent<T> ();
            }

            return null;
        }

        return result;
    }

    public static T GetComponentInParent<T> ( this GameObject child ) where T : Component
    {
        T result = child.GetComponent<T> ();
        if ( result == null )
        {
            if ( child.transform.parent != null )
            {
                return child.transform.parent.GetComponentInParent<T> ();
            }

            return null;
        }

        return result;
    }

    /// <summary>
    /// Direct children are checked first, then each child's subtree in turn, so a match anywhere
    /// under the first child wins over a shallower one under the second child.
    /// </summary>
    public static Transform FindInAllChilds ( this Transform child, string name )
    {
        Transform dest;
        dest = child.FindChild ( name );
        if ( dest != null )
        {
            return dest;
        }

        for ( int i = 0; i < child.childCount; i++ )
        {
            dest = child.GetChild ( i ).FindInAllChilds ( name );
            if ( dest != null )
            {
                return dest;
            }
        }

        return null;
    }

    /// <summary>
    /// Sets the layer here and then recurses through every child, inactive ones included, so the
    /// whole subtree ends on the same layer.
    /// </summary>
    public static void SetLayerAll ( this GameObject child, int nLayer )
    {
        child.layer = nLayer;
        for ( int i = 0; i < child.transform.childCount; i++ )
        {
            child.transform.GetChild ( i ).gameObject.SetLayerAll ( nLayer );
        }
    }

    public static void SetLayerAll ( this GameObject child, string _layerName )
    {
        // NameToLayer gives -1 for a name that is not a defined layer; the error is logged and the
        // value is still handed on to the int overload.
        int nLayer = LayerMask.NameToLayer ( _layerName );
        if ( nLayer < 0 )
        {
            Debug.LogError ( "Not Exist Layer.. " + _layerName );
        }

        child.SetLayerAll ( nLayer );
    }

    /// <summary>
    /// The object's own component is also returned by GetComponentsInChildren, so it is skipped
    /// there and appears only once in the list.
    /// </summary>
    public static List<T> GetAllComponents<T> ( this Component me ) where T : Component
    {
        List<T> ret = new List<T> ();

        // Only the first T on this object is taken here; further T on the same object are not
        // filtered below and so still arrive through the child search.
        T mySelf = me.GetComponent<T> ();
        if ( mySelf != null )
        {
            ret.Add ( mySelf );
        }

        // Without an includeInactive argument this skips components on inactive objects, while
        // GetComponent above does not.
        T[] childRenderers = me.GetComponentsInChildren<T> ();
        if ( childRenderers != null && childRenderers.Length > 0 )
        {
            ret.AddRange ( Array.FindAll ( childRenderers, c => c != mySelf ) );
        }

        return ret;
    }

    /// <summary>
    /// If no transform is found, t is null and null is returned.
    /// </summary>
    public static T FindTransRecursively<T> ( this Component me, string name, bool isError = false ) where T : Component
    {
        Transform t = me.FindTransRecursively ( name, isError );

        return t != null ? t.GetComponent<T> () : null;
    }

    public static Transform FindTransRecursively ( this Component me, string name, bool isError = false )
    {
        char[] Sp = { '/', '\\' };
        Transform trans = me.transform;
        // Splits on both slash kinds and resolves each segment with a depth-first search under the
        // previous match, so a segment may sit at any depth. Example: "Panel/Icon" finds the first
        // Panel at or below me, then the first Icon at or below that Panel; if me is itself named
        // Panel, the first segment matches me.
        String[] keys = name.Split ( Sp );
        Transform find = null;
        if ( keys.Length == 0 )
        {
            find = FindTransDeepRecursively ( trans, name, isError );
        }
        else
        {
            for ( int i = 0; i < keys.Length; ++i )
            {
                find = FindTransDeepRecursively ( trans, keys[ i ], isError );
                if ( find == null )
                {
                    // A missing segment ends the walk with null; later segments are not tried.
                    break;
                }
                else
                {
                    trans = find.transform;
                }
            }
        }
        return find;
    }

    static Transform FindTransDeepRecursively ( Transform parent, string name, bool isError = false )
    {
        // The node itself is compared before its children, so the search can return the transform
        // it started from.
        if ( parent.name.Equals ( name ) )
        {
            return parent;
        }

        int nChildCount = parent.transform.childCount;
        Transform Child;
        for ( int i = 0; i < nChildCount; i++ )
        {
            // Nested calls pass false, so only the outermost call logs, and only when its whole
            // subtree has no match.
            Child = FindTransDeepRecursively ( parent.GetChild ( i ), name, false );
            if ( null != Child )
            {
                return Child;
            }
        }

        if ( isError == true )
            Debug.LogError ( "Not Find " + name );

        return null;
    }

    // 해당오브젝트에 컴포넌트 있는지 찾음, 없으면 부모로..
    public static T FindInParents<T> ( this Component me ) where T : Component
    {
        Transform tr = me.transform;
        if ( tr == null )
        {
            return null;
        }

        T comp = tr.GetComponent<T> ();

        if ( comp != null )
        {
            return comp;
        }

        Transform t = tr.parent;

        // Moves up one parent per pass, stopping at the first ancestor that holds T or after the
        // root, which leaves null when no ancestor has it.
        while ( t != null && comp == null )
        {
            comp = t.gameObject.GetComponent<T> ();

            t = t.parent;
        }

        return comp;
    }

    public static void ResetLocalPosition ( this Transform me )
    {
        me.localPosition = Vector3.one;
        me.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Local position goes to zero and local scale to one; rotation is left as it is.
    /// </summary>
    public static void Reset ( this Transform me )
    {
        me.ResetLocalPosition ();
        me.ResetLocalScale ();
    }

    public static void ResetLocalScale ( this Transform me )
    {
        me.localScale = Vector3.one;
    }

    /// <summary>
    /// SetParent without a second argument keeps the child's world position, rotation and scale,
    /// unlike AddChild, which takes on the parent's space and resets the local pose.
    /// </summary>
    public static void SetChild ( this Transform me, Transform child )
    {
        child.SetParent ( me );
    }
    // 현재 GameObject 에 child 됨....
    public static void SetChild ( this GameObject me, Transform child )
    {
        child.SetParent ( me.transform );
    }
    public static void SetChild ( this Transform me, GameObject child )
    {
        child.transform.SetParent ( me );
    }
    public static void SetChild ( this GameObject me, GameObject child )
    {
        child.transform.SetParent ( me.transform );
    }

    public static void AddChild ( this Transform me, Transform child )
    {
        // Passing false keeps the local values, and the resets below then put the child at the
        // parent's origin with unit scale and no rotation, whatever its former world placement.
        child.transform.SetParent ( me, false );
        child.localPosition = Vector3.zero;

        // For UI elements anchoredPosition is measured from the anchors, not the parent's pivot,
        // so it is zeroed as well to put the pivot on the anchor point.
        RectTransform rectTransform = child as RectTransform;
        if ( rectTransform != null )
        {
            rectTransform.anchoredPosition = Vector2.zero;
        }

        child.localScale = Vector3.one;

        child.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// These overloads only unwrap their arguments to Transforms and call the core version above.
    /// </summary>
    public static void AddChild ( this GameObject me, Transform child )
    {
        AddChild ( me.transform, child );
    }

    public static void AddChild ( this Transform me, GameObject child )
    {
        AddChild ( me, child.transform );
    }

    public static void AddChild ( this GameObject me, GameObject child )
    {
        AddChild ( me.transform, child.transform );
    }

    public static void AddChild ( this Component me, Component child )
    {
        AddChild ( me.transform, child.transform );
    }

    public static void AddChild ( this GameObject me, Component child )
    {
        AddChild ( me.transform, child.transform );
    }

    public static void AddChild ( this Component me, GameObject child )
    {
        AddChild ( me.transform, child.transform );
    }

    public static void AddChild ( this Transform me, Component child )
    {
        AddChild ( me, child.transform );
    }

    public static void AddChild ( this Component me, Transform child )
    {
        AddChild ( me.transform, child );
    }

    public static void AddWorldPos ( this Transform me, Vector3 pos )
    {
        me.position += pos;
    }

    /// <summary>
    /// Only the world X changes; Y and Z are read back unchanged. The Add and Set helpers below
    /// follow the same pattern in local, world or anchored space.
    /// </summary>
    public static void AddWorldPosX ( this Transform me, float posX )
    {
        me.position = new Vector3 (
            me.position.x + posX,
            me.position.y,
            me.position.z );
    }

    public static void AddLocalPosX ( this Transform me, float posX )
    {
        me.localPosition = new Vector3 (
            me.localPosition.x + posX,
            me.localPosition.y,
            me.localPosition.z );
    }

    public static void AddLocalPosY ( this Transform me, float posY )
    {
        me.localPosition = new Vector3 (
            me.localPosition.x,
            me.localPosition.y + posY,
            me.localPosition.z );
    }

    public static void AddLocalPosXY ( this Transform me, float posX, float posY )
    {
        me.localPosition = new Vector3 (
            me.localPosition.x + posX,
            me.localPosition.y + posY,
            me.localPosition.z );
    }

    public static void SetLocalPosX ( this Transform me, float posX )
    {
        me.localPosition = new Vector3 (
            posX,
            me.localPosition.y,
            me.localPosition.z );
    }

    public static void SetLocalPosY ( this Transform me, float posY )
    {
        me.localPosition = new Vector3 (
            me.localPosition.x,
            posY,
            me.localPosition.z );
    }

    public static void SetLocalPosXY ( this Transform me, float posX, float posY )
    {
        me.localPosition = new Vector3 (
            posX,
            posY,
            me.localPosition.z );
    }

    public static void SetAnchoredPosX ( this RectTransform me, float posX )
    {
        me.anchoredPosition = new Vector2 (
            posX,
            me.anchoredPosition.y );
    }

    public static void SetAnchoredPosY ( this RectTransform me, float posY )
    {
        me.anchoredPosition = new Vector2 (
            me.anchoredPosition.x,
            posY );
    }

    public static void SetAnchoredPosXY ( this RectTransform me, float posX, float posY )
    {
        me.anchoredPosition = new Vector2 (
            posX,
            posY );
    }

    public static void SetPosX ( this Transform me, float posX )
    {
        me.position = new Vector3 (
            posX,
            me.position.y,
            me.position.z );
    }

    public static void SetPosY ( this Transform me, float posY )
    {
        me.position = new Vector3 (
            me.position.x,
            posY,
            me.position.z );
    }

    /// <summary>
    /// sizeDelta equals the size only when the anchors meet at one point; with stretched anchors it
    /// is the amount added to the anchor span.
    /// </summary>
    public static void SetSizeDeltaX ( this RectTransform me, float deltaX )
    {
        me.sizeDelta = new Vector2 (
            deltaX,
            me.sizeDelta.y );
    }

    public static void SetSizeDeltaY ( this RectTransform me, float deltaY )
    {
        me.sizeDelta = new Vector2 (
            me.sizeDelta.x,
            deltaY );
    }

    /// <summary>
    /// Any value not listed here leaves the pivot as it was. Example: MiddleRight gives (1, 0.5),
    /// the right edge at half height.
    /// </summary>
    public static void SetPivot ( this RectTransform me, PresetAnchorType presetAnchorType )
    {
        switch ( presetAnchorType )
        {
            // Top
            case PresetAnchorType.TopLeft: me.pivot = new Vector2 ( 0, 1 ); break;
            case PresetAnchorType.TopCenter: me.pivot = new Vector2 ( 0.5f, 1 ); break;

            // Middle
            case PresetAnchorType.MiddleLeft: me.pivot = new Vector2 ( 0, 0.5f ); break;
            case PresetAnchorType.MiddleCenter: me.pivot = new Vector2 ( 0.5f, 0.5f ); break;

            // Bottom
            case PresetAnchorType.BottomLeft: me.pivot = new Vector2 ( 0, 0 ); break;
            case PresetAnchorType.BottomCenter: me.pivot = new Vector2 ( 0.5f, 0 ); break;

            // Right
            case PresetAnchorType.TopRight: me.pivot = new Vector2 ( 1, 1 ); break;
            case PresetAnchorType.MiddleRight: me.pivot = new Vector2 ( 1, 0.5f ); break;
            case PresetAnchorType.BottomRight: me.pivot = new Vector2 ( 1, 0 ); break;
        }
    }

    public static float GetHeight ( this RectTransform me )
    {
        Vector3[] corners = new Vector3[ 4 ];
        // The height is the span between the highest and lowest world corner Y, so it is in world
        // units and, for a rotated rect, is its vertical extent. Example: corners at y 2, 2, 5, 5
        // give 3.
        me.GetWorldCorners ( corners );
        Rect rectangle = new Rect ();
        List<float> sizeList = new List<float> ();
        foreach ( Vector3 corner in corners )
        {
            sizeList.Add ( corner.y );
        }
        rectangle.yMax = Mathf.Max ( sizeList.ToArray () );
        rectangle.yMin = Mathf.Min ( sizeList.ToArray () );

        return rectangle.height;
    }

    public static Vector3 GetScreenPosition ( this Transform me, Camera _camera )
    {
        // WorldToScreenPoint gives pixel X and Y, with the distance from the camera in Z.
        return _camera.WorldToScreenPoint ( me.position );
    }

    // LayerName 을 하위 Renderer 의 sortingLayerName 에 넣고 sortingOrder 설정.
    public static void SetSortdLyaerOrder ( this GameObject _me, string _LayerName, int _orderInLayer )
    {
        // GetComponentsInChildren includes renderers on the object itself and skips those on
        // inactive objects.
        Renderer[] _renders = _me.GetComponentsInChildren<Renderer> ();
        if ( _renders != null )
        {
            foreach ( Renderer render in _renders )
            {
                render.sortingLayerName = _LayerName;
                render.sortingOrder = _orderInLayer;
            }
        }
    }

    public static string GetDungeonLevelString ( this _Datatable.Dungeon dungeon )
    {
        // Levels 1 to 3 map to the easy, normal and hard texts; any other level returns an empty
        // string.
        if ( dungeon.level == 1 )
        {
            return Datatable.Inst.dtUIText.GetML ( TextConst.WORLDMAP_DIFFICULTY_EASY );
        }
        else if ( dungeon.level == 2 )
        {
            return Datatable.Inst.dtUIText.GetML ( TextConst.WORLDMAP_DIFFICULTY_NORMAL );
        }
        else if ( dungeon.level == 3 )
        {
            return Datatable.Inst.dtUIText.GetML ( TextConst.WORLDMAP_DIFFICULTY_HARD );
        }

        return string.Empty;
    }

    public static bool IsEquipJob ( this _Datatable.ItemEquip dtData, LDHandler.CharacterInfo _info )
    {
        // Gender, job and tag checks must all pass, and the first one that fails returns false.
        // Gender passes when the item is for all genders or matches the unit's gender.
        if ( dtData.gender != (int)Gender.all &&
            _info.ParentUnit.dtUnitData.gender != dtData.gender )
        {
            return false;
        }

        // equipJob is either the all-jobs value as text or a comma list that must contain the
        // job's text. Entries are not trimmed, so "3, 5" holds " 5".
        if ( dtData.equipJob != ( ( int )JobList.all ).ToString () )
        {
            if ( !Array.Exists<string> ( dtData.equipJob.Split ( ',' ),
                element => element == _info.MyJob.dtJob.job.ToString () ) )
            {
                return false;
            }
        }
        else if ( !string.IsNullOrEmpty ( dtData.unequipJob ) )
        {
            // unequipJob is read only when every job is allowed, and then turns the listed jobs
            // away.
            if ( Array.Exists<string> ( dtData.unequipJob.Split ( ',' ),
                element => element == _info.MyJob.dtJob.job.ToString () ) )
            {
                return false;
            }
        }

        // When a tag list is given, the job's tag must equal one of its entries exactly.
        if ( !string.IsNullOrEmpty ( dtData.tag ) )
        {
            if ( !Array.Exists<string> ( dtData.tag.Split ( ',' ), element => element == _info.MyJob.dtJob.tag ) )
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Anchors and pivots a UI object at one of the nine preset points of its parent.
    /// </summary>
    public static void SetUIAnchor ( this GameObject me, PresetAnchorType anchor, PresetAnchorType pivot )
    {
        RectTransform rt = me.GetComponent<RectTransform>();
        Vector2 point = PresetPoint(anchor);
        // Equal anchorMin and anchorMax collapse the anchors to one point, so the rect keeps its
        // size from sizeDelta instead of stretching with the parent.
        rt.anchorMin = point;
        rt.anchorMax = point;
        rt.pivot = PresetPoint(pivot);
    }

    static Vector2 PresetPoint ( PresetAnchorType type )
    {
        // The enum lists top, middle and bottom for the centre, left and right columns in turn.
        int index = (int)type;
        // Example: index 4 gives 4 % 3 = 1, so y = 0.5, and 4 / 3 = 1, so x = 0, making the point
        // (0, 0.5). Any index above 8 lands in the x = 1 column.
        float y = 1f - (index % 3) * 0.5f;
        float x = index / 3 == 0 ? 0.5f : (index / 3 == 1 ? 0f : 1f);
        return new Vector2(x, y);
    }

    /// <summary>
    /// Sets the distances of a UI object's edges from its anchors.
    /// </summary>
    public static void SetUIOffset ( this GameObject me, float left, float right, float top, float bottom )
    {
        RectTransform rt = me.GetComponent<RectTransform>();
        // offsetMin is the lower-left corner's offset from its anchor and offsetMax the
        // upper-right's, so right and top are negated to read as inward distances. Example: left
        // 10 and right 20 on stretched anchors put the edges 10 in from the left and 20 in from
        // the right.
        rt.offsetMin = new Vector2(left, bottom);
        rt.offsetMax = new Vector2(-right, -top);
    }
}
