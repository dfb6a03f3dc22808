/*
 * Checks that Informations.GetInformations records each child's transform in both world and local
 * space, reading the two private snapshots by reflection. The parent sits at x = 10 and is turned
 * 90° about y, so the child's local (1, 0, 0) lands at world (10, 0, -1) and takes the 90° turn.
 * Its local values stay as they were set.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class InformationsTests
{
    /// <summary>
    /// GetField finds the private field by name; if no field has that name it returns null and this
    /// line throws.
    /// </summary>
    static Informations.TransformName Snapshot(Informations informations, string field) =>
        (Informations.TransformName)typeof(Informations).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(informations);

    [Fact]
    public void WorldAndLocalDifferOnceTheParentIsMovedAndRotated()
    {
        var parent = new GameObject("Parent");
        var child = new GameObject("Child");
        child.transform.SetParent(parent.transform);
        child.transform.localPosition = new Vector3(1, 0, 0);
        parent.transform.position = new Vector3(10, 0, 0);
        parent.transform.rotation = Quaternion.Euler(0, 90, 0);
        var informations = parent.AddComponent<Informations>();

        informations.GetInformations();

        var world = Snapshot(informations, "m_WorldSpace").Children[0];
        var local = Snapshot(informations, "m_LocalSpace").Children[0];
        Assert.Equal("Child", world.Name);
        Assert.Equal((1f, 0f, 0f), (local.Position.x, local.Position.y, local.Position.z));
        // The precision argument compares to four decimal places, absorbing rounding from the
        // rotation.
        Assert.Equal(10f, world.Position.x, 4);
        Assert.Equal(-1f, world.Position.z, 4);
        Assert.Equal(90f, world.EulerAngles.y, 3);
        Assert.Equal(0f, local.EulerAngles.y, 3);
        Object.Destroy(parent);
    }
}
