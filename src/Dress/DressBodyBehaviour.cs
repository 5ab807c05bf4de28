/*
 * Subclasses IdleBodyBehaviour with no changes, so it keeps that body behaviour exactly as is.
 */
using JaltaRen.BabyPuppet;
using UnityEngine;

namespace JaltaRen.Dress
{

    public class DressBodyBehaviour : IdleBodyBehaviour {}
}
