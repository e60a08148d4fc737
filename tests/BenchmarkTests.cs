/*
 * Tests the Benchmark03 scene, started with settings passed as name=value arguments. Every root
 * object except the one holding Benchmark03 counts as a spawned label.
 */
using System.Linq;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BenchmarkTests : HostTest
{
    private static GameObject[] Labels()
    {
        return SceneManager.GetActiveScene().GetRootGameObjects().Where(o => o.GetComponent<Benchmark03>() == null).ToArray();
    }

    [Fact]
    public void Benchmark03SpawnsItsLabels()
    {
        // With no settings, 12 yellow, centred TextMeshPro labels of size 96 are spawned.
        Host.Start("Benchmark03");
        Assert.Equal(12, Labels().Length);
        Assert.All(Labels().Select(o => o.GetComponent<TextMeshPro>()), text =>
        {
            Assert.Equal("@", text.text);
            Assert.Equal(96, text.fontSize);
            Assert.Equal(TextAlignmentOptions.Center, text.alignment);
            Assert.Equal(new Color32(255, 255, 0, 255), text.color);
        });

        // SpawnType=1 spawns plain TextMesh labels that share the component's font and that font's
        // material.
        Host.Start("Benchmark03", "SpawnType=1", "NumberOfNPC=3");
        Font font = Object.FindObjectOfType<Benchmark03>().TheFont;
        Assert.Equal(3, Labels().Length);
        Assert.All(Labels(), label =>
        {
            Assert.Equal("@", label.GetComponent<TextMesh>().text);
            Assert.Same(font, label.GetComponent<TextMesh>().font);
            Assert.Same(font.material, label.GetComponent<MeshRenderer>().sharedMaterial);
        });

        // Zero NPCs spawns no labels.
        Host.Start("Benchmark03", "NumberOfNPC=0");
        Assert.Empty(Labels());
    }
}
