/*
 * On Awake, recolours the particle system on this object and the one on its first child, so each
 * particle starts with a random colour blended between two serialized colours.
 */
using UnityEngine;

public class EffectSpike : MonoBehaviour
{
    [SerializeField] private Color effectColor1;
    [SerializeField] private Color effectColor2;

    private void Awake()
    {
        ApplyColors(GetComponent<ParticleSystem>());

        // Requires the first child to exist and to carry a ParticleSystem.
        ApplyColors(transform.GetChild(0).GetComponent<ParticleSystem>());
    }

    private void ApplyColors(ParticleSystem particleSystem)
    {
        var main = particleSystem.main;
        var minMaxGradient = main.startColor;
        // RandomColor mode samples the gradient at a random point for each particle.
        minMaxGradient.mode = ParticleSystemGradientMode.RandomColor;

        var gradient = new Gradient();
        gradient.mode = GradientMode.Blend;
        gradient.SetKeys(
            new[]
            {
                new GradientColorKey(effectColor1, 0f),
                new GradientColorKey(effectColor2, 1f),
            },
            new[]
            {
                new GradientAlphaKey(1f, 0),
                new GradientAlphaKey(1f, 0f),
            });
        minMaxGradient.gradient = gradient;

        // startColor is a struct copy, so the edited value must be assigned back for it to take
        // effect.
        main.startColor = minMaxGradient;
    }
}
