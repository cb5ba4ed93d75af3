using UnityEngine;

/// <summary>
/// Turns a (fitness, spatial awareness, urgency) score triple, each 0..10, into the Attributes the
/// enemies should show: little awareness means exploring, urgency means objectives, fitness means
/// aggression.
/// </summary>
public class ConversionMap : SingletonBehavior<ConversionMap> {

    const int size = 11;

    public Attributes[,,] Map;

    protected override void Awake() {
        base.Awake();
        Map = new Attributes[size, size, size];
        for (int fitness = 0; fitness < size; fitness++) {
            for (int spatial = 0; spatial < size; spatial++) {
                for (int urgency = 0; urgency < size; urgency++) {
                    Map[fitness, spatial, urgency] = new Attributes(10 - spatial, urgency, fitness);
                }
            }
        }
    }
}
