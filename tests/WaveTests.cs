using Priravia.Behaviours.Variation;
using Xunit;

// Variations: the shape of one wave cycle.
public class WaveTests
{
    [Fact]
    public void SinusoidalWaveHoldsItsPeaksForThePulseWidth()
    {
        SinusoidalWave wave = new SinusoidalWave();
        // Pulse width 0.4: up to 1 at 0.15, held to 0.35, through 0 at 0.5, down to -1 at 0.65,
        // held to 0.85, back to 0 at the end of the cycle; the slopes meet the plateaus.
        float[] cycles = { 0.1499f, 0.25f, 0.3501f, 0.5f, 0.6499f, 0.75f, 0.8501f, 1f };
        float[] values = { 1f, 1f, 1f, 0f, -1f, -1f, -1f, 0f };
        for (int i = 0; i < cycles.Length; i++)
        {
            Assert.Equal(values[i], wave.getValue(cycles[i], 0.4f, null), 3);
        }
    }
}
