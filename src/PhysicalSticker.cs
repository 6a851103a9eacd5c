using UnityEngine;

// Marks a sticker child of a shoe that keeps its own scale when the shoe is mirrored.
public class PhysicalSticker : MonoBehaviour
{
}
