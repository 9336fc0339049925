/*
 * Serializable pairing of a particle effect's transform with its button, editable in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class FXQ_ParticleType
{
    public Transform m_Particles;
    public Button m_Buttons;
}
