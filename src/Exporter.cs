/*
 * Writes a loaded PMX model to a COLLADA 1.4.1 XML file with these parts: texture images copied
 * beside the output, phong effects, materials, one skinned triangle mesh, a skin controller and a
 * visual scene holding the bone hierarchy. Export runs the Write methods in a fixed sequence, and
 * each later step reads maps that an earlier one filled. Image ids feed effects, effect ids feed
 * materials, material symbols feed triangles and the scene, and the deduplicated position table
 * feeds the vertex weights. Options picked in a modal dialog at the start are read throughout, and
 * Export resets all shared instance fields on each run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using PEPlugin;
using PEPlugin.Pmx;
using SlimDX;

namespace ColladaExportPlugin
{
    public class Exporter : IPEExportPlugin
    {
        #region フィールド
        /// <summary>
        /// Maps a texture path, as written in the material, to an image id. Only textures whose
        /// source file exists get an entry, and effects treat a material as textured exactly when
        /// its texture is a key here.
        /// </summary>
        private Dictionary<string, string> imageMap;
        /// <summary>
        /// Maps a material name to a material id; WriteMaterial fills it and the scene's
        /// instance_material targets read it.
        /// </summary>
        private Dictionary<string, string> materialMap;
        /// <summary>
        /// Maps a material name to the symbol that ties each triangles block to its material
        /// through the scene's bind_material.
        /// </summary>
        private Dictionary<string, string> symbolMap;
        /// <summary>
        /// Maps a material name to an effect id. WriteMaterial needs it filled first, since each
        /// material points at "#" plus this id.
        /// </summary>
        private Dictionary<string, string> effectMap;
        /// <summary>
        /// Maps a bone name to a joint id, used for the joint Name_array entries, node ids and
        /// skeleton references.
        /// </summary>
        private Dictionary<string, string> boneMap;
        /// <summary>
        /// Maps a deduplicated vertex key "x:y:z:weights:indices" to a position index. Because the
        /// key holds skin data, the order of this map also defines the per-position entries of
        /// vertex_weights written by WriteBones.
        /// </summary>
        private Dictionary<string, int> positions;
        /// <summary>
        /// Holds one BoneTree per model bone, plus a parentless BoneTree without bone data when the
        /// model has several root bones. WriteScene finds the top of the hierarchy here.
        /// </summary>
        private List<BoneTree> bones;
        /// <summary>
        /// Holds the bones that some vertex weights, in the order SetBones visits them. A bone's
        /// position in this list is its joint index, and membership decides which joint nodes get a
        /// sid.
        /// </summary>
        private List<IPXBone> targetBones;
        /// <summary>
        /// Geometry id prefix, reset by Export and extended by WriteGeometry. Without the reset, a
        /// second export would append onto the previous name.
        /// </summary>
        private string geometryName = string.Empty;
        /// <summary>
        /// Controller id, built the same way by WriteBones and read by WriteScene's
        /// instance_controller url.
        /// </summary>
        private string controllerName = string.Empty;
        #endregion

        #region プロパティ
        public string Caption
        {
            get
            {
                return "COLLAborative Design Activity";
            }
        }

        /// <summary>
        /// File extension of the COLLADA output.
        /// </summary>
        public string Ext
        {
            get
            {
                return ".dae";
            }
        }

        /// <summary>
        /// Dialog holding the export settings. A new one is shown on each Export, and its Axis,
        /// LanguageEnabled, Angle, Rotation and Matrix values are read by the Write methods.
        /// </summary>
        private OptionView Option
        {
            get;
            set;
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 実行時
        /// </summary>
        /// <param name="pmx">PMXモデル</param>
        /// <param name="path">出力パス</param>
        /// <param name="args">引数</param>
        public void Export(IPXPmx pmx, string path, IPERunArgs args)
        {
            // The dialog is modal, so every setting is fixed before any XML is written.
            Option = new OptionView();
            Option.ShowDialog();

            // Reset prefixes, since WriteGeometry and WriteBones append the model name or a fixed
            // suffix to these.
            geometryName = "Geometry-";
            controllerName = "Controller-";

            // Clears the maps from a previous run; each is recreated just before the step that
            // fills it.
            imageMap = null;
            materialMap = null;
            symbolMap = null;
            effectMap = null;
            boneMap = null;
            positions = null;
            bones = null;
            targetBones = null;

            // Declared outside the try so that finally can close it even when writing failed. It
            // stays null if XmlWriter.Create itself threw.
            XmlWriter write = null;
            try
            {
                try
                {
                    // 保存先ファイル設定
                    XmlWriterSettings set = new XmlWriterSettings();
                    // Output is indented, with CRLF line breaks and UTF-8 encoding.
                    set.Indent = true;
                    set.NewLineChars = "\r\n";
                    set.Encoding = System.Text.Encoding.UTF8;
                    write = XmlWriter.Create(path, set);

                    // Root element in the COLLADA 1.4 namespace; the elements written later
                    // without a namespace inherit it as the default.
                    write.WriteStartElement("COLLADA", "http://www.collada.org/2005/11/COLLADASchema");
                    write.WriteAttributeString("version", "1.4.1");

                    WriteAsset(write, pmx);

                    // Order matters from here. Effects look up imageMap, materials look up
                    // effectMap, geometry looks up symbolMap, bones read positions and
                    // geometryName, and the scene reads bones, boneMap, targetBones and the
                    // material maps.
                    imageMap = new Dictionary<string, string>();
                    WriteImage(write, pmx, path);

                    effectMap = new Dictionary<string, string>();
                    WriteEffect(write, pmx);

                    materialMap = new Dictionary<string, string>();
                    symbolMap = new Dictionary<string, string>();
                    WriteMaterial(write, pmx);

                    WriteGeometry(write, pmx);

                    // Must follow WriteGeometry, because the skin's vertex_weights use the
                    // positions map built there.
                    WriteBones(write, pmx);

                    WriteScene(write, pmx);

                    MessageBox.Show("書き込みが終了しました.", "終了", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    // Any failure, such as looking up a key that an earlier step did not add, ends
                    // the export here with the exception's message. The file keeps whatever was
                    // written before the failure.
                    MessageBox.Show(ex.Message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            finally
            {
                if (write != null)
                {
                    // Closing flushes the writer and releases the output file, on success and on
                    // failure alike.
                    write.Close();
                }
            }
        }

        /// <summary>
        /// アセット出力
        /// </summary>
        /// <param name="write">ライター</param>
        /// <param name="pmx">PMXモデル</param>
        private void WriteAsset(XmlWriter write, IPXPmx pmx)
        {
            // Writes only the up axis. For example, an Axis value that formats as Y gives "Y_UP".
            write.WriteStartElement("asset");
            write.WriteElementString("up_axis", string.Format("{0}_UP", Option.Axis));
            write.WriteEndElement();
        }

        /// <summary>
        /// テクスチャ出力
        /// </summary>
        /// <param name="write">ライター</param>
        /// <param name="pmx">PMXモデル</param>
        private void WriteImage(XmlWriter write, IPXPmx pmx, string outputfilename)
        {
            // Maps Tex to Tex for each texture whose file was found; it holds exactly the keys
            // that this call adds to imageMap.
            Dictionary<string,string> foundTexPaths = new Dictionary<string,string>();

            // 出力
            
            foreach (IPXMaterial material in pmx.Material)
            {
                // Skips materials without a texture and textures already registered by an earlier
                // material. A shared texture therefore gets one image, named after the first
                // material that uses it.
                if (!string.IsNullOrEmpty(material.Tex) && !imageMap.ContainsKey(material.Tex))
                {
                    // The texture name is relative to the model file's folder. The copy keeps the
                    // same relative path under the output file's folder, so init_from can use the
                    // bare texture name.
                    string texPath = Path.Combine(Path.GetDirectoryName(pmx.FilePath), material.Tex);
                    string outputDir = Path.GetDirectoryName(outputfilename);
                    string copyToTexPath = Path.Combine(outputDir, material.Tex);

                    // A missing source file means no image entry, and the material is then
                    // exported with its diffuse colour instead.
                    if (File.Exists(texPath))
                    {
                        // Copies only when the destination is free and stays inside the output
                        // folder. A texture name that climbs out with ".." is still referenced but
                        // not copied, and existing files are never overwritten.
                        if (!File.Exists(copyToTexPath) && IsInsideDirectory(outputDir, copyToTexPath))
                        {
                            //not exist , copy tex to the same dir which output file in.

                            string copyToTexDir = Path.GetDirectoryName(copyToTexPath);
                            if (!Directory.Exists(copyToTexDir))
                            {
                                // Need, create sub dir.
                                Directory.CreateDirectory( copyToTexDir );
                            }

                            File.Copy(texPath, copyToTexPath);
                        }

                        if (Option.LanguageEnabled)
                        {
                            // Name-based id, with half-width and full-width spaces turned into
                            // underscores; for example, material "Body Skin" gives
                            // "Image-Body_Skin".
                            imageMap[material.Tex] = "Image-" + material.Name.Replace(" ", "_").Replace("　", "_");
                        }
                        else
                        {
                            // Numbered id taken from the count before insertion: the first texture
                            // gets "Image-00", the second "Image-01", and the hundred-and-first
                            // "Image-100".
                            imageMap[material.Tex] = string.Format("Image-{0:D02}", imageMap.Count);
                        }
                        foundTexPaths[material.Tex] = material.Tex;
                    }
                }
            }

            // No library_images element is written at all when no texture file was found.
            if (foundTexPaths.Count > 0)
            {
                write.WriteStartElement("library_images");
                // Writes every imageMap entry. foundTexPaths has the same keys, so the lookup
                // below always succeeds.
                foreach (KeyValuePair<string, string> map in imageMap)
                {
                    write.WriteStartElement("image");
                    write.WriteAttributeString("id", map.Value);
                    write.WriteElementString("init_from", foundTexPaths[map.Key]);
                    write.WriteEndElement();
                }
                write.WriteEndElement();
            }
        }

        /// <summary>
        /// パスが指定フォルダ内にあるか判定
        /// </summary>
        /// <param name="baseDir">基準フォルダ</param>
        /// <param name="path">判定対象パス</param>
        private static bool IsInsideDirectory(string baseDir, string path)
        {
            // An empty base folder means the current directory. The trailing separator stops a
            // sibling such as "C:\out2\a.png" from matching base "C:\out".
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(path);
            // Paths are compared after full-path resolution, ignoring case. For example, base
            // "C:\out" and "C:\out\..\a.png" resolve to "C:\a.png", which is outside.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// エフェクト出力
        /// </summary>
        /// <param name="write">ライター</param>
        /// <param name="pmx">PMXモデル</param>
        private void WriteEffect(XmlWriter write, IPXPmx pmx)
        {
            // Writes one effect per material, in material order.
            write.WriteStartElement("library_effects");
            foreach (IPXMaterial material in pmx.Material)
            {
                string surface = string.Empty;
                string sampler = string.Empty;

                // Ids come either from the material name with spaces underscored or from the
                // effect count before this material is added. For example, the third material gets
                // "Effect-02", "TextureSampler-02" and "TextureSurface-02".
                if (Option.LanguageEnabled)
                {
                    string name = material.Name.Replace(" ", "_").Replace("　", "_");
                    sampler = "TextureSampler-" + name;
                    surface = "TextureSurface-" + name;
                    effectMap[material.Name] = "Effect-" + name;
                }
                else
                {
                    sampler = string.Format("TextureSampler-{0:D02}", effectMap.Count);
                    surface = string.Format("TextureSurface-{0:D02}", effectMap.Count);
                    effectMap[material.Name] = string.Format("Effect-{0:D02}", effectMap.Count);
                }

                write.WriteStartElement("effect");
                write.WriteAttributeString("id", effectMap[material.Name]);
                write.WriteStartElement("profile_COMMON");
                // The texture setup is written only when WriteImage registered this material's
                // texture. It is a surface built from the image id plus a sampler reading that
                // surface, and the diffuse texture refers to the sampler by its sid.
                if (imageMap.ContainsKey(material.Tex))
                {
                    write.WriteStartElement("newparam");
                    write.WriteAttributeString("sid", surface);
                    write.WriteStartElement("surface");
                    write.WriteAttributeString("type", "2D");
                    write.WriteElementString("init_from", imageMap[material.Tex]);
                    write.WriteElementString("format", "A8R8G8B8");
                    write.WriteEndElement();
                    write.WriteEndElement(); // End:newparam

                    write.WriteStartElement("newparam");
                    write.WriteAttributeString("sid", sampler);
                    write.WriteStartElement("sampler2D");
                    write.WriteElementString("source", surface);
                    write.WriteElementString("minfilter", "LINEAR_MIPMAP_LINEAR");
                    write.WriteElementString("magfilter", "LINEAR");
                    write.WriteEndElement();
                    write.WriteEndElement(); // End:newparam
                }
                write.WriteStartElement("technique");
                write.WriteAttributeString("sid", "mmd_common");
                write.WriteStartElement("phong");
                write.WriteStartElement("ambient");
                // Ambient and specular alpha are fixed at 1. Each channel is written with six
                // decimals, so 0.5 becomes "0.500000".
                write.WriteElementString("color", string.Format("{0:F06} {1:F06} {2:F06} {3:F06}",
                    material.Ambient.R, material.Ambient.G, material.Ambient.B, 1));
                write.WriteEndElement(); // End:ambient
                write.WriteStartElement("diffuse");
                // A material whose texture made it into library_images writes the texture
                // reference in place of the diffuse colour, so its diffuse RGBA is not exported.
                if (!imageMap.ContainsKey(material.Tex))
                {
                    write.WriteElementString("color", string.Format("{0:F06} {1:F06} {2:F06} {3:F06}",
                        material.Diffuse.R, material.Diffuse.G, material.Diffuse.B, material.Diffuse.A));
                }
                else
                {
                    write.WriteStartElement("texture");
                    // The texcoord name must equal the semantic bound by bind_vertex_input in
                    // WriteScene; both use TEXCOORD_ATTRIBUTE.
                    write.WriteAttributeString("texcoord", TEXCOORD_ATTRIBUTE);
                    write.WriteAttributeString("texture", sampler);
                    write.WriteEndElement();
                }
                write.WriteEndElement(); // End:diffuse
                write.WriteStartElement("specular");
                write.WriteElementString("color", string.Format("{0:F06} {1:F06} {2:F06} {3:F06}",
                    material.Specular.R, material.Specular.G, material.Specular.B, 1));
                write.WriteEndElement(); // End:specular
                write.WriteStartElement("shininess");
                // The material's power becomes the phong shininess.
                write.WriteElementString("float", string.Format("{0:F06}", material.Power));
                write.WriteEndElement(); // End:shininess
                write.WriteEndElement(); // End:phong
                write.WriteEndElement(); // End:technique
                write.WriteEndElement(); // End:profile_COMMON
                write.WriteEndElement(); // End:effect
            }
            write.WriteEndElement(); // End:library_effects
        }

        /// <summary>
        /// マテリアル出力
        /// </summary>
        /// <param name="write">ライター</param>
        /// <param name="pmx">PMXモデル</param>
        private void WriteMaterial(XmlWriter write, IPXPmx pmx)
        {
            // Writes one material per model material, in the same order as the effects.
            write.WriteStartElement("library_materials");
            foreach (IPXMaterial material in pmx.Material)
            {
                // Uses the same naming scheme as the effects. In numbered mode this map and
                // symbolMap are counted separately, so with distinct names the fourth material
                // gets "Material-03" and "Symbol-03".
                if (Option.LanguageEnabled)
                {
                    string name = material.Name.Replace(" ", "_").Replace("　", "_");
                    materialMap[material.Name] = "Material-" + name;
                    symbolMap[material.Name] = "Symbol-" + name;
                }
                else
                {
                    materialMap[material.Name] = string.Format("Material-{0:D02}", materialMap.Count);
                    symbolMap[material.Name] = string.Format("Symbol-{0:D02}", symbolMap.Count);
                }

                write.WriteStartElement("material");
                write.WriteAttributeString("id", materialMap[material.Name]);
                write.WriteStartElement("instance_effect");
                // Looks up the effect by material name, so WriteEffect must have run first; a
                // missing entry throws.
                write.WriteAttributeString("url", "#" + effectMap[material.Name]);
                write.WriteEndElement(); // End:instance_effect
                write.WriteEndElement(); // End:material
            }
            write.WriteEndElement(); // End:library_materials
        }

        /// <summary>
        /// Accessor parameter names by stride: 3 for positions and normals (X, Y, Z) and 2 for
        /// texture coordinates (S, T). Any other stride has no entry, and the lookup throws.
        /// </summary>
        Dictionary<int, char[]> param = new Dictionary<int, char[]>() {
            { 2, new char[] { 'S', 'T' } },
            { 3, new char[] { 'X', 'Y', 'Z' } }
        };

        /// <summary>
        /// ジオメトリ出力
        /// </summary>
        /// <param name="write">ライター</param>
        /// <param name="pmx">PMXモデル</param>
        private void WriteGeometry(XmlWriter write, IPXPmx pmx)
        {
            // Builds the geometry id, either "Geometry-" plus the model name with spaces
            // underscored or "Geometry-Meshes". The skin controller's source refers to it.
            if (Option.LanguageEnabled)
            {
                geometryName += pmx.ModelInfo.ModelName.Replace(" ", "_").Replace("　", "_");
            }
            else
            {
                geometryName += "Meshes";
            }
            write.WriteStartElement("library_geometries");

            write.WriteStartElement("geometry");
            write.WriteAttributeString("id", geometryName);

            write.WriteStartElement("mesh");

            #region 頂点情報の取得
            // 位置と法線
            positions = new Dictionary<string, int>();
            // Normal and texcoord keys map to indices the same way as positions, each in
            // first-seen order.
            Dictionary<string, int> normals = new Dictionary<string, int>();
            Dictionary<string, int> texcoords = new Dictionary<string, int>();

            // Bone indices come from positions in this list, so pmx.Bone must be a List<IPXBone>;
            // otherwise the as cast gives null.
            List<IPXBone> modelBones = pmx.Bone as List<IPXBone>;

            {
                string vert = string.Empty;
                // First pass: every vertex contributes a key to each of the three maps, and an
                // equal key reuses the existing index.
                foreach (IPXVertex vertex in pmx.Vertex)
                {
                    IPXBone[] boneArray = new IPXBone[] { vertex.Bone1, vertex.Bone2, vertex.Bone3, vertex.Bone4 };
                    float[] weightArray = new float[] { vertex.Weight1, vertex.Weight2, vertex.Weight3, vertex.Weight4 };
                    string index = string.Empty;
                    string weight = string.Empty;

                    // Joins the weights and bone indices of the filled slots with colons. For
                    // example, slot 1 with bone index 5 and weight 0.7 plus slot 2 with bone index
                    // 8 and weight 0.3 give weight "0.700000:0.300000" and index "5:8".
                    for (int j = 0; j < boneArray.Length; j++)
                    {
                        if (boneArray[j] != null)
                        {
                            weight += string.Format("{0:F06}", weightArray[j]);
                            index += string.Format("{0}", modelBones.IndexOf(boneArray[j]));

                            if (j < boneArray.Length - 1 && boneArray[j + 1] != null)
                            {
                                weight += ":";
                                index += ":";
                            }
                        }
                    }

                    Vector3 position = vertex.Position;
                    Vector3 normal = vertex.Normal;
                    // Z is negated for positions and normals; the face corners are later written
                    // in reverse order to match.
                    position.Z *= -1f;
                    normal.Z *= -1f;
                    // The extra rotation applies only when an angle is set, and the normal is
                    // renormalized after the transform.
                    if(Option.Angle != Vector3.Zero)
                    {
                        position = Vector3.TransformCoordinate(position, Option.Rotation);
                        normal = Vector3.TransformCoordinate(normal, Option.Rotation);
                        normal.Normalize();
                    }

                    // The key uses six decimals, so vertices that round to the same position with
                    // the same skin data share one index. With the example above the key is
                    // "x:y:z:0.700000:0.300000:5:8", which WriteBones later splits.
                    vert = string.Format("{0:F06}:{1:F06}:{2:F06}:{3}:{4}",
                        position.X, position.Y, position.Z, weight, index);

                    if (!positions.ContainsKey(vert))
                    {
                        positions[vert] = positions.Count;
                    }

                    vert = string.Format("{0:F06}:{1:F06}:{2:F06}",
                        normal.X, normal.Y, normal.Z);
                    

                    if (!normals.ContainsKey(vert))
                    {
                        normals[vert] = normals.Count;
                    }

                    // V is flipped, so UV (0.25, 0.1) gives the key "0.250000:0.900000".
                    vert = string.Format("{0:F06}:{1:F06}", vertex.UV.X, 1f - vertex.UV.Y);

                    if (!texcoords.ContainsKey(vert))
                    {
                        texcoords[vert] = texcoords.Count;
                    }
                }

                // The stride of each values map: positions and normals have 3 components,
                // texture coordinates have 2.
                int[] strides = new int[] { 3, 3, 2 };
                // The source order is fixed: index 0 is the position source that vertices refers
                // to, 1 is normals and 2 is texture coordinates.
                Dictionary<string, int>[] values = new Dictionary<string, int>[] { positions, normals, texcoords };
                string[] sourceId = new string[strides.Length];
                string[] sourceNames = new string[] { "Position", "Normal", "Texcoord" };
                // 各情報の書き込み
                for (int i = 0; i < strides.Length; i++)
                {
                    // Produces ids such as "Geometry-Meshes-Position" and
                    // "Geometry-Meshes-Position-Array".
                    sourceId[i] = geometryName + "-" + sourceNames[i];
                    string arrayId = sourceId[i] + "-Array";

                    write.WriteStartElement("source");
                    write.WriteAttributeString("id", sourceId[i]);
                    write.WriteStartElement("float_array");
                    write.WriteAttributeString("id", arrayId);
                    // The array count is the number of floats, so 10 distinct normals give a count
                    // of 30.
                    write.WriteAttributeString("count", (values[i].Count * strides[i]).ToString());
                    int j = 0;
                    // Values are written in key enumeration order, and the stored values are used
                    // as indices into that order, so the two must agree; the maps only ever gain
                    // entries.
                    foreach (string key in values[i].Keys)
                    {
                        // Only the leading fields of a key are written, so a position key's
                        // weights and indices stay out of the float array.
                        string[] nums = key.Split(':');
                        if (strides[i] == 3)
                        {
                            write.WriteString(string.Format("{0} {1} {2}", nums[0], nums[1], nums[2]));
                        }
                        else if (strides[i] == 2)
                        {
                            write.WriteString(string.Format("{0} {1}", nums[0], nums[1]));
                        }

                        // Separates entries with one space, with none after the last.
                        if (j < values[i].Count - 1)
                        {
                            write.WriteString(" ");
                        }
                        j++;
                    }
                    write.WriteEndElement(); // End:*_array
                    write.WriteStartElement("technique_common");
                    write.WriteStartElement("accessor");
                    write.WriteAttributeString("source", "#" + arrayId);
                    write.WriteAttributeString("count", values[i].Count.ToString());
                    write.WriteAttributeString("stride", strides[i].ToString());
                    // Writes one float param per component, named from param.
                    foreach (char p in param[strides[i]])
                    {
                        write.WriteStartElement("param");
                        write.WriteAttributeString("type", "float");
                        write.WriteAttributeString("name", p.ToString());
                        write.WriteEndElement(); // End:param
                    }
                    write.WriteEndElement(); // End:accessor
                    write.WriteEndElement(); // End:technique_comon
                    write.WriteEndElement(); // End:source
                }

            // 面情報の書き込み
                // 頂点カウンタの作成
                string verticesId = geometryName + "-Vertex";
                // The vertices element wraps the position source, and triangles reach positions
                // through it.
                write.WriteStartElement("vertices");
                write.WriteAttributeString("id", verticesId);
                write.WriteStartElement("input");
                write.WriteAttributeString("semantic", "POSITION");
                write.WriteAttributeString("source", "#" + sourceId[0]);
                write.WriteEndElement(); // End:input
                write.WriteEndElement(); // End:vertices

                // Writes one triangles block per material, tied to that material by its symbol.
                foreach (IPXMaterial material in pmx.Material)
                {
                    write.WriteStartElement("triangles");
                    write.WriteAttributeString("count", material.Faces.Count.ToString());
                    write.WriteAttributeString("material", symbolMap[material.Name]);
                    // Each corner is written as three indices at offsets 0, 1 and 2: position,
                    // normal and texcoord.
                    write.WriteStartElement("input");
                    write.WriteAttributeString("semantic", "VERTEX");
                    write.WriteAttributeString("source", "#" + verticesId);
                    write.WriteAttributeString("offset", "0");
                    write.WriteEndElement(); // End:input (verticesId)
                    write.WriteStartElement("input");
                    write.WriteAttributeString("semantic", "NORMAL");
                    write.WriteAttributeString("source", "#" + sourceId[1]);
                    write.WriteAttributeString("offset", "1");
                    write.WriteEndElement(); // End:input (NORMAL)
                    write.WriteStartElement("input");
                    write.WriteAttributeString("semantic", "TEXCOORD");
                    write.WriteAttributeString("source", "#" + sourceId[2]);
                    write.WriteAttributeString("offset", "2");
                    write.WriteEndElement(); // End:input (TEXCOORD)
                    write.WriteStartElement("p");
                    // Second pass: each corner's keys are rebuilt exactly as in the first pass, so
                    // the lookups below find the indices assigned there. A corner whose vertex is
                    // not in pmx.Vertex would have no key, and its lookup would throw.
                    for (int j = 0; j < material.Faces.Count; j++)
                    {
                        IPXFace face = material.Faces[j];
                        IPXVertex[] vertexArray = new IPXVertex[] { face.Vertex1, face.Vertex2, face.Vertex3 };
                        string[] positionArray = new string[vertexArray.Length];
                        string[] normalArray = new string[vertexArray.Length];
                        string[] texcoordArray = new string[vertexArray.Length];
                        for (int k = 0; k < vertexArray.Length; k++)
                        {
                            IPXVertex vertex = vertexArray[k];
                            IPXBone[] boneArray = new IPXBone[] { vertex.Bone1, vertex.Bone2, vertex.Bone3, vertex.Bone4 };
                            float[] weightArray = new float[] { vertex.Weight1, vertex.Weight2, vertex.Weight3, vertex.Weight4 };
                            string indexString = string.Empty;
                            string weightString = string.Empty;

                            for (int l = 0; l < boneArray.Length; l++)
                            {
                                if (boneArray[l] != null)
                                {
                                    weightString += string.Format("{0:F06}", weightArray[l]);
                                    indexString += string.Format("{0}", modelBones.IndexOf(boneArray[l]));
                                    if (l < boneArray.Length - 1 && boneArray[l + 1] != null)
                                    {
                                        weightString += ":";
                                        indexString += ":";
                                    }
                                }
                            }

                            Vector3 position = vertex.Position;
                            Vector3 normal = vertex.Normal;
                            position.Z *= -1f;
                            normal.Z *= -1f;
                            if (Option.Angle != Vector3.Zero)
                            {
                                position = Vector3.TransformCoordinate(position, Option.Rotation);
                                normal = Vector3.TransformCoordinate(normal, Option.Rotation);
                                normal.Normalize();
                            }
                            positionArray[k] = string.Format("{0:F06}:{1:F06}:{2:F06}:{3}:{4}",
                                position.X, position.Y, position.Z, weightString, indexString);

                            normalArray[k] = string.Format("{0:F06}:{1:F06}:{2:F06}",
                                normal.X, normal.Y, normal.Z);


                            texcoordArray[k] = string.Format("{0:F06}:{1:F06}",
                                vertex.UV.X, 1f - vertex.UV.Y);
                        }

                        // Corners are written in reverse order, third to first, which flips the
                        // winding to match the negated Z. A face whose corners have indices
                        // (4,2,7), (5,2,8) and (6,3,9) writes "6 3 9 5 2 8 4 2 7".
                        for (int k = positionArray.Length - 1; k >= 0; k--)
                        {
                            write.WriteString(positions[positionArray[k]] + " ");
                            write.WriteString(normals[normalArray[k]] + " ");
                            write.WriteString(texcoords[texcoordArray[k]].ToString());

                            // 末尾にスペースをつけない
                            if (j != material.Faces.Count - 1 || k != 0)
                            {
                                write.WriteString(" ");
                            }
                        }
                    }
                    write.WriteEndElement(); // End:p
                    write.WriteEndElement(); // End:triangles
                }
            }
            #endregion

            write.WriteEndElement(); // End:mesh

            write.WriteEndElement(); // End:geometry

            write.WriteEndElement(); // End:library_geometries
        }

        /// <summary>
        /// ボーンの設定
        /// </summary>
        /// <param name="bone">ボーンのツリー</param>
        /// <param name="vertices">目安となる頂点</param>
        /// <param name="names">ボーン名とIDの対応の書き込み対象</param>
        /// <param name="transforms">変換行列とボーンIDの対応の書き込み対象</param>
        private void SetBones(BoneTree bone, List<IPXVertex> vertices, ref Dictionary<string, int> names, ref Dictionary<string, int> transforms)
        {
            // Runs for every node, including a dummy root without bone data, before that node's
            // children are visited.
            bone.UpdateTransform();
            if (bone.BoneData != null)
            {
                // Each Find looks for a vertex that gives this bone a nonzero weight in that slot,
                // so a bone is included when any vertex weights it.
                IPXVertex v1 = vertices.Find(x => x.Bone1 == bone.BoneData && x.Weight1 != 0f);
                IPXVertex v2 = vertices.Find(x => x.Bone2 == bone.BoneData && x.Weight2 != 0f);
                IPXVertex v3 = vertices.Find(x => x.Bone3 == bone.BoneData && x.Weight3 != 0f);
                IPXVertex v4 = vertices.Find(x => x.Bone4 == bone.BoneData && x.Weight4 != 0f);

                if ((v1 != null && v1.Weight1 != 0f) ||
                    (v2 != null && v2.Weight2 != 0f) ||
                    (v3 != null && v3.Weight3 != 0f) ||
                    (v4 != null && v4.Weight4 != 0f))
                {
                    // The joint index is targetBones.Count before this bone is added. nameMap,
                    // transMap and targetBones therefore share one index per weighted bone, in
                    // depth-first, parent-before-child order.
                    names[boneMap[bone.BoneData.Name]] = targetBones.Count;

                    // The stored inverse bind pose is inverted to a bind pose, rotated by the
                    // export rotation when an angle is set, and inverted back. The inverse bind
                    // matrix then matches the rotated mesh.
                    Matrix m = (Matrix)bone.InvertBindPose;
                    m.Invert();
                    if (Option.Angle != Vector3.Zero)
                    {
                        m *= Option.Rotation;
                    }
                    m.Invert();

                    // Transposed because SlimDX keeps the translation in M41 to M43, while the
                    // written rows carry it in the fourth column.
                    m = Matrix.Transpose(m);
                    string trans = string.Format("{0:F06}:{1:F06}:{2:F06}:{3:F06}:", m.M11, m.M12, m.M13, m.M14);
                    trans += string.Format("{0:F06}:{1:F06}:{2:F06}:{3:F06}:", m.M21, m.M22, m.M23, m.M24);
                    trans += string.Format("{0:F06}:{1:F06}:{2:F06}:{3:F06}:", m.M31, m.M32, m.M33, m.M34);
                    trans += string.Format("{0:F06}:{1:F06}:{2:F06}:{3:F06}:", m.M41, m.M42, m.M43, m.M44);
                    // The joint id is appended as a 17th field so that bones with equal matrices
                    // still get separate keys; WriteBones writes only the first 16 fields.
                    trans += string.Format("{0}", boneMap[bone.BoneData.Name]);
                    transforms[trans] = targetBones.Count;

                    targetBones.Add(bone.BoneData);
                }
            }

            // Children are always visited, so weighted bones below an unweighted bone or below the
            // dummy root are still found.
            foreach (BoneTree child in bone.Children)
            {
                SetBones(child, vertices, ref names, ref transforms);
            }
        }

        /// <summary>
        /// ボーン出力
        /// </summary>
        /// <param name="write"></param>
        /// <param name="pmx"></param>
        private void WriteBones(XmlWriter write, IPXPmx pmx)
        {
            // ボーン名の対応表
            boneMap = new Dictionary<string, string>();

            // Builds the controller id, for example "Controller-Bones" in numbered mode.
            if (Option.LanguageEnabled)
            {
                controllerName += pmx.ModelInfo.ModelName.Replace(" ", "_").Replace("　", "_");
            }
            else
            {
                controllerName += "Bones";
            }

            write.WriteStartElement("library_controllers");
            write.WriteStartElement("controller");
            write.WriteAttributeString("id", controllerName);
            write.WriteStartElement("skin");
            write.WriteAttributeString("source", "#" + geometryName);
            // Identity bind shape: the mesh is used exactly as WriteGeometry wrote it.
            write.WriteElementString("bind_shape_matrix", "1 0 0 0 0 1 0 0 0 0 1 0 0 0 0 1");

            bones = new List<BoneTree>();
            // ボーンをBoneTreeに置き換えて、ボーン名対応表を作成
            foreach (IPXBone bone in pmx.Bone)
            {
                bones.Add(new BoneTree(bone));
                // Bone ids are either the name with spaces underscored or "Bone-000", "Bone-001"
                // and so on, counted before insertion.
                if (Option.LanguageEnabled)
                {
                    boneMap[bone.Name] = bone.Name.Replace(" ", "_").Replace("　", "_");
                }
                else
                {
                    boneMap[bone.Name] = string.Format("Bone-{0:D03}", boneMap.Count);
                }
            }

            // 親ボーンがnullのものを探す
            foreach (IPXBone bone in pmx.Bone)
            {
                // Links each bone's tree under its parent's tree; the roots are the trees whose
                // Parent is still null afterwards.
                if (bone.Parent != null)
                {
                    BoneTree parent = bones.Find(x => x.BoneData == bone.Parent);
                    BoneTree child = bones.Find(x => x.BoneData == bone);
                    parent.AddChild(child);
                }
            }
            // joints[0] needs at least one parentless bone. With none, the index throws and Export
            // reports the error.
            List<BoneTree> joints = bones.FindAll(x => x.Parent == null);
            BoneTree rootBone = joints[0];
            // With several root bones, a BoneTree without bone data becomes their common parent.
            // It is added to bones so that WriteScene can find it again.
            if (joints.Count > 1)
            {
                // 親がいないものが複数いるときはダミーの親を作る
                rootBone = new BoneTree(null);
                foreach (BoneTree joint in joints)
                {
                    rootBone.AddChild(joint);
                }
                bones.Add(rootBone);
            }

            #region ウェイト情報をつくる
            Dictionary<string, int> nameMap = new Dictionary<string, int>();
            Dictionary<string, int> transMap = new Dictionary<string, int>();
            Dictionary<string, int> weightMap = new Dictionary<string, int>();
            targetBones = new List<IPXBone>();

            // Walks the whole hierarchy from the root, filling nameMap, transMap and targetBones.
            // pmx.Vertex must be a List<IPXVertex> for the Find calls.
            SetBones(rootBone, pmx.Vertex as List<IPXVertex>, ref nameMap, ref transMap);

            // Collects the distinct nonzero weights over all slots of all vertices. For example,
            // weights 1.0, then 0.5 and 0.5, give "1.000000" → 0 and "0.500000" → 1.
            for (int i = 0; i < pmx.Vertex.Count; i++)
            {
                IPXVertex v = pmx.Vertex[i];
                float[] wArray = new float[] { v.Weight1, v.Weight2, v.Weight3, v.Weight4 };
                foreach (float w in wArray)
                {
                    if (w != 0f)
                    {
                        string s = string.Format("{0:F06}", w);
                        if (!weightMap.ContainsKey(s))
                        {
                            weightMap[s] = weightMap.Count;
                        }
                    }
                }
            }

            // Parallel arrays for the three sources: joint names with one value per entry, 4×4
            // matrices with 16 floats per entry, and weights with one value per entry.
            int[] strides = new int[] { 1, 16, 1 };
            string[] arrayTypes = new string[] { "Name", "float", "float" };
            string[] sourceNames = new string[] { "Joint", "Transform", "Weight" };
            string[] paramTypes = new string[] { "Name", "float4x4", "float" };
            string[] paramNames = new string[] { "JOINT", "TRANSFORM", "WEIGHT" };
            string[] sourceId = new string[strides.Length];
            Dictionary<string, int>[] values = new Dictionary<string, int>[] { nameMap, transMap, weightMap };

            // 各情報の書き込み
            for (int i = 0; i < strides.Length; i++)
            {
                sourceId[i] = controllerName + "-" + sourceNames[i];
                string arrayId = sourceId[i] + "-Array";

                write.WriteStartElement("source");
                write.WriteAttributeString("id", sourceId[i]);
                // Produces a Name_array for joints and a float_array for matrices and weights.
                write.WriteStartElement(arrayTypes[i] + "_array");
                write.WriteAttributeString("id", arrayId);
                // Counts single values, so 20 joints give a matrix array count of 320.
                write.WriteAttributeString("count", (values[i].Count * strides[i]).ToString());
                int j = 0;
                foreach (string key in values[i].Keys)
                {
                    // Names and weights are written as their keys. Matrix keys are split, and only
                    // their first 16 fields are written, as four rows.
                    if (strides[i] == 1)
                    {
                        write.WriteString(key);
                    }
                    else
                    {
                        string[] nums = key.Split(':');
                        write.WriteString(string.Format("{0} {1} {2} {3} ", nums[0], nums[1], nums[2], nums[3]));
                        write.WriteString(string.Format("{0} {1} {2} {3} ", nums[4], nums[5], nums[6], nums[7]));
                        write.WriteString(string.Format("{0} {1} {2} {3} ", nums[8], nums[9], nums[10], nums[11]));
                        write.WriteString(string.Format("{0} {1} {2} {3}", nums[12], nums[13], nums[14], nums[15]));
                    }

                    if (j < values[i].Count - 1)
                    {
                        write.WriteString(" ");
                    }
                    j++;
                }
                write.WriteEndElement(); // End:*_array
                write.WriteStartElement("technique_common");
                write.WriteStartElement("accessor");
                write.WriteAttributeString("source", "#" + arrayId);
                write.WriteAttributeString("count", values[i].Count.ToString());
                write.WriteAttributeString("stride", strides[i].ToString());
                // Writes a single param per accessor; the matrix accessor's float4x4 param covers
                // all 16 floats of an entry.
                write.WriteStartElement("param");
                write.WriteAttributeString("name", paramNames[i]);
                write.WriteAttributeString("type", paramTypes[i]);
                write.WriteEndElement(); // End:param
                write.WriteEndElement(); // End:accessor
                write.WriteEndElement(); // End:technique_comon
                write.WriteEndElement(); // End:source
            }

            // 骨と変換行列の対応表
            write.WriteStartElement("joints");
            // Pairs the i-th joint name with the i-th matrix, which holds because SetBones gives
            // both the same index.
            write.WriteStartElement("input");
            write.WriteAttributeString("semantic", "JOINT");
            write.WriteAttributeString("source", "#" + sourceId[0]);
            write.WriteEndElement(); // End:input
            write.WriteStartElement("input");
            write.WriteAttributeString("semantic", "INV_BIND_MATRIX");
            write.WriteAttributeString("source", "#" + sourceId[1]);
            write.WriteEndElement(); // End:input
            write.WriteEndElement(); // End:joints

            write.WriteStartElement("vertex_weights");
            // One entry per deduplicated position, in positions order. Since position keys include
            // skin data, each position has a single set of weights.
            write.WriteAttributeString("count", positions.Count.ToString());

            // ボーンとウェイトの関連付け
            write.WriteStartElement("input");
            write.WriteAttributeString("semantic", "JOINT");
            write.WriteAttributeString("source", "#" + sourceId[0]);
            write.WriteAttributeString("offset", "0");
            write.WriteEndElement(); // End:input
            write.WriteStartElement("input");
            write.WriteAttributeString("semantic", "WEIGHT");
            write.WriteAttributeString("source", "#" + sourceId[2]);
            write.WriteAttributeString("offset", "1");
            write.WriteEndElement(); // End:input

            write.WriteStartElement("vcount");
            int k = 0;
            // The vcount for each position is the number of its weight fields found in weightMap,
            // that is, its nonzero weights. Key "…:0.700000:0.300000:5:8" splits into 7 fields, so
            // len = (7-3)/2 = 2, and both weights count.
            foreach (string str in positions.Keys)
            {
                string[] s = str.Split(':');
                var len = (s.Length-3)/2;
                var goodBoneCount = 0;
                for (int i = 0; i < len; i++)
                {
                    if (weightMap.ContainsKey(s[i + 3]))
                    {
                        goodBoneCount++;
                    }
                }

                write.WriteString(goodBoneCount.ToString());

                if (k < positions.Count - 1)
                {
                    write.WriteString(" ");
                }
                k++;
            }
            write.WriteEndElement();

            write.WriteStartElement("v");
            k = 0;
            foreach (string str in positions.Keys)
            {
                string[] s = str.Split(':');
                // Fields 3 to 3+len-1 are weights, and the next len fields are the matching bone
                // indices.
                for (int i = 0, len = (s.Length - 3) / 2; i < len; i++)
                {
                    var weight = s[i + 3];
                    var index = s[i + 3 + len];

                    // Uses the same test as vcount, so each position writes exactly as many pairs
                    // as it counted.
                    if (weightMap.ContainsKey(weight))
                    {
                        // Maps the model bone index to its joint index through the bone name and
                        // joint id. Every bone with a nonzero weight was registered by SetBones,
                        // so nameMap holds it. Each pair is written as joint index, then weight
                        // index.
                        var boneIndex = int.Parse(index);
                        var bone = pmx.Bone[boneIndex];
                        var boneName = boneMap[bone.Name];
                        write.WriteString(nameMap[boneName] + " ");
                        write.WriteString(weightMap[weight].ToString());

                        // 末尾にスペースをつけない
                        if (k != positions.Count - 1 || i != len - 1)
                        {
                            write.WriteString(" ");
                        }
                    }
                }
                k++;
            }
            write.WriteEndElement();

            write.WriteEndElement(); // End:vertex_weights

            write.WriteEndElement(); // End:skin
            write.WriteEndElement(); // End:controller
            write.WriteEndElement(); // End:library_controllers
            #endregion
        }

        /// <summary>
        /// シーン
        /// </summary>
        /// <param name="write"></param>
        /// <param name="pmx"></param>
        private void WriteScene(XmlWriter write, IPXPmx pmx)
        {
            // Writes the joint hierarchy and one node that instances the skin controller.
            write.WriteStartElement("library_visual_scenes");
            write.WriteStartElement("visual_scene");
            write.WriteAttributeString("id", "Scene");
            write.WriteAttributeString("name", "Scene");

            // Recovers the top of the hierarchy built by WriteBones. That is the dummy root if one
            // was made, whose children are the real root bones, or otherwise the single parentless
            // bone.
            List<BoneTree> joints = bones.FindAll(x => x.Parent == null);
            BoneTree rootBone = joints.Find(x => x.BoneData == null);
            if (rootBone != null)
            {
                joints = rootBone.Children;
            }
            else
            {
                rootBone = joints[0];
            }

            // ルートのジョイントのツリーを出力する
            WriteJointNode(write, rootBone);

            // The mesh node's transform is identity, written as zero translation, zero-angle
            // rotations and unit scale. The rotation option reaches the mesh through the vertices
            // and joint matrices instead.
            write.WriteStartElement("node");
            write.WriteAttributeString("id", "ModelMesh");
            write.WriteAttributeString("type", "NODE");
            
            write.WriteStartElement("translate");
            write.WriteAttributeString("sid", "location");
            write.WriteString(string.Format("{0:F06} {1:F06} {2:F06}", 0,0,0));
            write.WriteEndElement(); // End:translate

            write.WriteStartElement("rotate");
            write.WriteAttributeString("sid", "rotateZ");
            write.WriteString(string.Format("{0:F06} {1:F06} {2:F06} {3:F06}", 0,0,1,0));
            write.WriteEndElement(); // End:rotate

            write.WriteStartElement("rotate");
            write.WriteAttributeString("sid", "rotateY");
            write.WriteString(string.Format("{0:F06} {1:F06} {2:F06} {3:F06}", 0,1,0,0));
            write.WriteEndElement(); // End:rotate

            write.WriteStartElement("rotate");
            write.WriteAttributeString("sid", "rotateX");
            write.WriteString(string.Format("{0:F06} {1:F06} {2:F06} {3:F06}", 1,0,0,0));
            write.WriteEndElement(); // End:rotate

            write.WriteStartElement("scale");
            write.WriteAttributeString("sid", "scale");
            write.WriteString(string.Format("{0:F06} {1:F06} {2:F06}", 1,1,1));
            write.WriteEndElement(); // End:scale

            write.WriteStartElement("instance_controller");
            write.WriteAttributeString("url", "#" + controllerName);
            // Writes one skeleton per real root bone; in the single-root case, joints is the list
            // of parentless bones found above.
            foreach (BoneTree joint in joints)
            {
                write.WriteElementString("skeleton", "#" + boneMap[joint.BoneData.Name]);
            }
            write.WriteStartElement("bind_material");
            write.WriteStartElement("technique_common");
            // Binds each material symbol used by the triangles to its material, and maps the
            // effect's texcoord name to texture coordinate set 0.
            foreach (IPXMaterial material in pmx.Material)
            {
                write.WriteStartElement("instance_material");
                write.WriteAttributeString("symbol", symbolMap[material.Name]);
                write.WriteAttributeString("target", "#" + materialMap[material.Name]);
                write.WriteStartElement("bind_vertex_input");
                write.WriteAttributeString("semantic", TEXCOORD_ATTRIBUTE);
                write.WriteAttributeString("input_semantic", "TEXCOORD");
                write.WriteAttributeString("input_set", "0");
                write.WriteEndElement(); // End:bind_vertex_input
                write.WriteEndElement(); // End:instance_material
            }
            write.WriteEndElement(); // End:technique_common
            write.WriteEndElement(); // End:bind_material
            write.WriteEndElement(); // End:instance_controller
            write.WriteEndElement(); // End:node
            write.WriteEndElement(); // End:visual_scene
            write.WriteEndElement(); // End:library_visual_scenes

            // Instantiates the visual scene by its fixed id "Scene".
            write.WriteStartElement("scene");
            write.WriteStartElement("instance_visual_scene");
            write.WriteAttributeString("url", "#Scene");
            write.WriteEndElement(); // End:instance_visual_scene
            write.WriteEndElement(); // End:scene
        }

        /// <summary>
        /// ジョイントの出力
        /// </summary>
        /// <param name="write"></param>
        /// <param name="bone">出力対象ボーン</param>
        private void WriteJointNode(XmlWriter write, BoneTree bone)
        {
            // Emits a joint node and then its subtree, recursively.
            write.WriteStartElement("node");
            string id = string.Empty;
            Vector3 angle = Vector3.Zero;
            // The node transform starts as a translation by the bone's local position.
            Matrix matrix = Matrix.Translation(bone.LocalPosition);
            // Only a node without a parent, meaning the dummy root or the single root bone, takes
            // the extra rotation. It therefore turns the whole skeleton once, and child nodes keep
            // angle zero.
            if (bone.Parent == null && Option.Angle != Vector3.Zero)
            {
                angle = Option.Angle;
                matrix *= Option.Rotation;
            }

            if (bone.BoneData != null)
            {
                // The dummy root gets the fixed id "Armature".
                id = boneMap[bone.BoneData.Name];
            }
            else
            {
                id = "Armature";
            }

            write.WriteAttributeString("id", id);
            write.WriteAttributeString("type", "JOINT");

            // Only weighted bones carry a sid equal to their id, matching the names in the skin's
            // joint array. The dummy root has no bone data, and targetBones never holds null.
            if (targetBones.Contains(bone.BoneData))
            {
                write.WriteAttributeString("sid", id);
            }
            // The Default style writes one transposed matrix. Decompose writes translate, rotate
            // and scale steps, using the stored angle for the rotations.
            if (Option.Matrix == MatrixType.Default)
            {
                // Transposed so that the translation sits in the fourth column of the written
                // rows, as for the inverse bind matrices.
                matrix = Matrix.Transpose(matrix);
                write.WriteStartElement("matrix");
                write.WriteAttributeString("sid", "transform");
                write.WriteString(string.Format("{0:F06} {1:F06} {2:F06} {3:F06} ", matrix.M11, matrix.M12, matrix.M13, matrix.M14));
                write.WriteString(string.Format("{0:F06} {1:F06} {2:F06} {3:F06} ", matrix.M21, matrix.M22, matrix.M23, matrix.M24));
                write.WriteString(string.Format("{0:F06} {1:F06} {2:F06} {3:F06} ", matrix.M31, matrix.M32, matrix.M33, matrix.M34));
                write.WriteString(string.Format("{0:F06} {1:F06} {2:F06} {3:F06}", matrix.M41, matrix.M42, matrix.M43, matrix.M44));
                write.WriteEndElement(); // End:matrix
            }
            else
            {
                // In this style, translate gets the unrotated local position, followed by
                // rotations about Z, Y and X in that order. Below the top node all three angles
                // are 0.
                write.WriteStartElement("translate");
                write.WriteAttributeString("sid", "location");
                write.WriteString(string.Format("{0:F06} {1:F06} {2:F06}", bone.LocalPosition.X, bone.LocalPosition.Y, bone.LocalPosition.Z));
                write.WriteEndElement(); // End:translate

                write.WriteStartElement("rotate");
                write.WriteAttributeString("sid", "rotateZ");
                write.WriteString(string.Format("{0:F06} {1:F06} {2:F06} {3:F06}", 0,0,1, angle.Z));
                write.WriteEndElement(); // End:rotate

                write.WriteStartElement("rotate");
                write.WriteAttributeString("sid", "rotateY");
                write.WriteString(string.Format("{0:F06} {1:F06} {2:F06} {3:F06}", 0,1,0, angle.Y));
                write.WriteEndElement(); // End:rotate

                write.WriteStartElement("rotate");
                write.WriteAttributeString("sid", "rotateX");
                write.WriteString(string.Format("{0:F06} {1:F06} {2:F06} {3:F06}", 1,0,0, angle.X));
                write.WriteEndElement(); // End:rotate

                write.WriteStartElement("scale");
                write.WriteAttributeString("sid", "scale");
                write.WriteString(string.Format("{0:F06} {1:F06} {2:F06}",1, 1, 1));
                write.WriteEndElement(); // End:scale
            }

            // Children are written inside this node, so the XML nesting mirrors the bone
            // hierarchy.
            foreach (BoneTree child in bone.Children)
            {
                WriteJointNode(write, child);
            }
            write.WriteEndElement(); // End:node
        }
        #endregion

        #region 定数
        /// <summary>
        /// Shared by the effect's diffuse texture and the scene's bind_vertex_input; the two must
        /// match.
        /// </summary>
        private readonly string TEXCOORD_ATTRIBUTE = "UVSET0";
        #endregion
    }
}
