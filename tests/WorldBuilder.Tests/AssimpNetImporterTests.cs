/*
 * Runs AssimpNetImporter on small OBJ, PLY and glTF inputs and checks the Model it builds: node
 * names, vertex and index order, generated normals, materials and embedded textures. The expected
 * data show the importer's conventions. The file's x is negated, each triangle's indices come
 * reversed, and the root node takes the file name without its extension.
 */
using System;
using System.IO;
using System.Linq;
using SkiaSharp;
using UnityEngine;
using WorldBuilderModelImport.AssimpNetImplementation;
using Xunit;

public class AssimpNetImporterTests
{
    // One object: a 2x3 quad (four corners, UVs, an up normal) in red with a texture, then a triangle in blue.
    const string OBJ = "mtllib quad.mtl\no Quad\n" +
        "v 0 0 0\nv 2 0 0\nv 2 0 3\nv 0 0 3\n" +
        "vt 0 0\nvt 1 0\nvt 1 1\nvt 0 1\nvn 0 1 0\n" +
        "usemtl Red\nf 1/1/1 2/2/1 3/3/1 4/4/1\n" +
        "usemtl Blue\nf 1/1/1 3/3/1 4/4/1\n";
    /// <summary>
    /// Red has a diffuse colour and a texture path relative to the OBJ; Blue has only a colour.
    /// </summary>
    const string MTL = "newmtl Red\nKd 1 0.5 0.25\nmap_Kd textures/red.png\nnewmtl Blue\nKd 0 0 1\n";

    // A triangle without normals or UVs.
    const string PLY = "ply\nformat ascii 1.0\nelement vertex 3\nproperty float x\nproperty float y\nproperty float z\n" +
        "element face 1\nproperty list uchar int vertex_indices\nend_header\n0 0 0\n1 0 0\n0 1 0\n3 0 1 2\n";

    /// <summary>
    /// Each call uses a new folder, and the material file is always written as quad.mtl, the name
    /// the OBJ's mtllib line asks for.
    /// </summary>
    static string Write(string name, string text, string mtl = null)
    {
        string folder = RepoPaths.NewTempFolder();
        if (mtl != null)
            File.WriteAllText(Path.Combine(folder, "quad.mtl"), mtl);
        File.WriteAllText(Path.Combine(folder, name), text);
        return Path.Combine(folder, name);
    }

    [Fact]
    public void ObjImportsMirroredWithReversedTrianglesAndMaterials()
    {
        Model model = new AssimpNetImporter().LoadMesh3D(Write("quad.obj", OBJ, MTL));

        // MeshCount is 2, while the Quad node below holds a single Mesh3D with one submesh per
        // material.
        Assert.Equal(("quad", 2, 1f), (model.Node.Name, model.MeshCount, model.ScaleFactor));
        Mesh3D mesh = Assert.Single(model.Node.Children).Mesh;
        Assert.Equal("Quad", model.Node.Children[0].Name);
        // assimp's MakeLeftHanded mirrors Z, the importer negates X and Z: the file's (x, y, z) comes out as (-x, y, z).
        Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(-2, 0, 0), new Vector3(-2, 0, 3), new Vector3(0, 0, 3) },
            mesh.Vertices.Take(4));
        // Seven vertices: the quad's four plus three more for the triangle, which reuses none of
        // them.
        Assert.Equal(7, mesh.Vertices.Count);
        // The normal (0, 1, 0) has no x part, so negating x leaves it as in the file.
        Assert.All(mesh.Normals, n => Assert.Equal(new Vector3(0, 1, 0), n));
        Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) }, mesh.UVs.Take(4));
        Assert.Equal(7, mesh.UVs.Count);

        // The quad's triangles (0,1,2), (0,2,3) reversed; the triangle's indices follow the quad's four vertices.
        Assert.Equal(2, mesh.SubMeshes.Count);
        Assert.Equal(new[] { 2, 1, 0, 3, 2, 0 }, mesh.SubMeshes[0].Indices);
        Assert.Equal(new[] { 6, 5, 4 }, mesh.SubMeshes[1].Indices);

        // Kd becomes AlbedoColor, and map_Kd's path is kept as written.
        Assert.Equal((new Vector3(1, 0.5f, 0.25f), "textures/red.png"),
            (mesh.SubMeshes[0].Material.AlbedoColor, mesh.SubMeshes[0].Material.AlbedoTexturePath));
        Assert.Equal(new Vector3(0, 0, 1), mesh.SubMeshes[1].Material.AlbedoColor);
    }

    [Fact]
    public void PlyWithoutNormalsGetsGeneratedNormals()
    {
        Model model = new AssimpNetImporter().LoadMesh3D(Write("tri.ply", PLY));

        Assert.Equal(("tri", 1), (model.Node.Name, model.MeshCount));
        Mesh3D mesh = model.Node.Mesh;
        // Only x flips: (1, 0, 0) becomes (-1, 0, 0).
        Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(-1, 0, 0), new Vector3(0, 1, 0) }, mesh.Vertices);
        Assert.Equal(new[] { 2, 1, 0 }, Assert.Single(mesh.SubMeshes).Indices);
        // One generated normal a vertex, across the triangle's plane.
        Assert.Equal(3, mesh.Normals.Count);
        Assert.All(mesh.Normals, n => Assert.Equal(1f, Math.Abs(n.z)));
        // The PLY has no texture coordinates, so none are produced.
        Assert.Empty(mesh.UVs);
    }

    [Fact]
    public void PlyWithoutNormalsFromBytesOrAStreamGetsGeneratedNormals()
    {
        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(PLY);
        // Both overloads get the name tri.ply, which gives the model the name tri just as a file
        // path does.
        foreach (Model model in new[] { new AssimpNetImporter().LoadMesh3D(bytes, "tri.ply"), new AssimpNetImporter().LoadMesh3D(new MemoryStream(bytes), "tri.ply") })
        {
            Assert.Equal(("tri", 3), (model.Node.Name, model.Node.Mesh.Normals.Count));
            Assert.All(model.Node.Mesh.Normals, n => Assert.Equal(1f, Math.Abs(n.z)));
        }
    }

    [Fact]
    public void GltfEmbeddedImageIsDecodedIntoTheModelsTextures()
    {
        using var bitmap = new SKBitmap(3, 5);
        string png = Convert.ToBase64String(SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100).ToArray());
        // Nine floats of 4 bytes each make the 36 bytes that the buffer and its view declare.
        string positions = Convert.ToBase64String(new float[] { 0, 0, 0, 1, 0, 0, 0, 1, 0 }.SelectMany(BitConverter.GetBytes).ToArray());
        // 5126 is glTF's float component type; with VEC3 and count 3 the accessor reads the three
        // positions.
        string gltf = "{'asset':{'version':'2.0'},'scene':0,'scenes':[{'nodes':[0]}],'nodes':[{'mesh':0}]," +
            "'meshes':[{'primitives':[{'attributes':{'POSITION':0},'material':0}]}]," +
            "'materials':[{'pbrMetallicRoughness':{'baseColorTexture':{'index':0}}}],'textures':[{'source':0}]," +
            "'images':[{'name':'red','uri':'data:image/png;base64," + png + "'}]," +
            "'buffers':[{'byteLength':36,'uri':'data:application/octet-stream;base64," + positions + "'}]," +
            "'bufferViews':[{'buffer':0,'byteLength':36}]," +
            "'accessors':[{'bufferView':0,'componentType':5126,'count':3,'type':'VEC3','min':[0,0,0],'max':[1,1,0]}]}";

        // Single quotes keep the literal readable and are turned into the double quotes JSON needs
        // before writing.
        Model model = new AssimpNetImporter().LoadMesh3D(Write("tri.gltf", gltf.Replace('\'', '"')));

        var (name, texture) = Assert.Single(model.Textures);
        Assert.Equal(("red", 3, 5), (name, texture.width, texture.height));
        // Embedded textures are referenced as * plus their index, so the first one is *0.
        Assert.Equal("*0", Assert.Single(model.Node.Mesh.SubMeshes).Material.AlbedoTexturePath);
    }
}
