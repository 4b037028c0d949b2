/*
 * Static helpers for finding components through physics overlaps and the transform hierarchy.
 * Sphere queries run Physics.OverlapSphere and map each collider to the wanted component with
 * WhereCast. FindExplosionVictims then keeps only the colliders that a raycast from the centre
 * hits first. Unit lookups climb to the root below an ObjectHolder-tagged parent and search its
 * children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
 
public static class Searcher {

    public static T[] FindAllTInsideSphere<T>( Vector3 explosionPoint, float radius ,float maxDistance) where T : Component
    {
        return Physics.OverlapSphere(explosionPoint, radius).WhereCast<Collider , T >().ToArray();
    }

    public static U[] FindAllTInsideSphereAsU<T, U>(Vector3 explosionPoint, float radius, float maxDistance) where T : Component where U : Component
    {
        // Filters on T first and then maps the remaining colliders to U, so U is found only on
        // objects that also carry T.
        return Physics.OverlapSphere(explosionPoint, radius).Where(c => c.GetComponent<T>()!=null).WhereCast<Collider, U>().ToArray();
    }

    public static T[] FindExplosionVictims<T>(Vector3 explosionPoint, float radius, float maxDistance) where T : MonoBehaviour
    {
        var objectsFound = (FindAllTInsideSphereAsU<T, Collider>(explosionPoint, radius, maxDistance)).ToList();
        // The origin stays fixed; each pass points the ray at the current collider's bounds
        // centre.
        Ray r = new Ray(explosionPoint,Vector3.zero);
        // The index advances only when an item is kept, because RemoveAt shifts the next item into
        // slot i.
        for(int i = 0 ; i < objectsFound.Count;)
        {
            r.direction = objectsFound[i].bounds.center - explosionPoint;
            Debug.DrawRay(r.origin, r.direction, Color.red);
            RaycastHit hit;
            // An object is kept only when the ray meets its own collider first, within maxDistance.
            if (!Physics.Raycast(r,out hit, maxDistance) || hit.collider != objectsFound[i])
                objectsFound.RemoveAt(i);
            else
                i++;
        }
        return objectsFound.WhereCast<Collider, T>().ToArray();
    }
    public static IEnumerable<TT> WhereCast<T, TT>(this IEnumerable<T> source) where T : Component where TT : Component 
    {
        var arrayOfT = source as T[] ?? source.ToArray();
        var objectsOfTypeTT= new List<TT>(arrayOfT.Count());
        // Takes the item itself when it already is a TT, or else its TT component; Unity's null
        // check drops items with neither.
        objectsOfTypeTT.AddRange(arrayOfT.Select(item => item as TT ?? item.GetComponent<TT>()).Where(item => item != null));
        return objectsOfTypeTT;
    }




    

    /// <summary>
    /// Climbs until there is no parent or the parent is tagged ObjectHolder. A transform whose own
    /// parent carries that tag is returned unchanged.
    /// </summary>
    public static Transform GetRootOfGameObject(Transform current)
    {
        while (current.parent != null && current.parent.tag != "ObjectHolder")
        {
            current = current.parent;
            //This means that we can now use the parent object in our Initialize function to set the currently selected object.
        }
        return current;
    }

    public static T FindOnUnit<T>(Transform t) where T : Component
    {
        return GetRootOfGameObject(t).GetComponentInChildren<T>();
    }
    public static T FindOnUnit<T>(Transform t,string exceptionMessage) where T : Component
    {
        var c = GetRootOfGameObject(t).GetComponentInChildren<T>();
        if (c == null)
        {
            throw new Exception(exceptionMessage);
        }
        return c;
    }

    

    public static bool GetFirstItemOfType<T>(Collider[] colliders, out T t) where T : Component
    {
        foreach (Collider currentCollider in colliders)
        {
            t = currentCollider.GetComponent<T>();
            if (t != null)
            {
                return true;
            }
        }
        t = null;
        return false;
    }

    /// <summary>
    /// Distance is measured to the collider's transform position. Only a strictly smaller distance
    /// replaces the current pick, so ties keep the earlier collider. Empty input returns false with
    /// t set to null.
    /// </summary>
    public static bool GetClosestItemOfType<T>(Collider[] colliders,Vector3 midPoint,  out T t) where T : Component
    {
        float minDistance = float.PositiveInfinity;
        t=null;
        foreach (Collider currentCollider in colliders)
        {
            T currentT = currentCollider.GetComponent<T>();
            
            if (currentT != null)
            {
                var dist = Vector3.Distance(midPoint, currentCollider.transform.position);
                if (dist<minDistance)
                {
                    minDistance = dist;
                    t=currentT;
                }
            }
        }
        return t!=null;
    }
    
    //this can be used to get a component that the object has in one of its children.
    public static T[] FindAllOnUnit<T>(Transform t) where T : Component
    {
        return GetRootOfGameObject(t).GetComponentsInChildren<T>();
    }
   

    


    /// <summary>
    /// Starts at the parent, so the given transform is never tested. If no ancestor has T, the
    /// topmost root is returned, or the transform itself when it has no parent.
    /// </summary>
    public static Transform FindUp<T>(Transform transform) where T : Component
    {
        Transform current = transform;
        while (current.parent!=null)
        {
            current = current.parent;
            if (current.GetComponent<T>()!=null)
                break;
        }
        return current;
    }
}
