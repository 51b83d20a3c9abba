/*
 * Exposes one assignable Material field and defines no behavior of its own.
 */
using UnityEngine;

public class AntiAliasingPostEffect : MonoBehaviour
{
	public Material ssaa;
}
