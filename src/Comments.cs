/*
 * Declares an empty class with no members, so it holds no state or behaviour.
 */
using UnityEngine;

public class Comments {

}
