/*
 * Writes one obstacle bitmap per field: World1 to obstacleA and World2 to obstacleB. Draw reads
 * each block's mesh to get its x/z bounding box, then rotates that box by the block's Rot and
 * moves it to CX, CY. The result is scaled into a 600×450 picture and filled black. Other object
 * types are ignored, and the output file is overwritten.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;

namespace ZALVETIA.Rescue.Map
{
    /// <summary>Draws the obstacle picture of each field from its blocks: the footprint of each block's mesh, black on white.</summary>
    public class ObjToBMP
    {
        public void SaveObstacleBMP(string entityDir, VirtualEnv env, string obstacleA, string obstacleB)
        {
            Draw(entityDir, env, env.World1, obstacleA);
            Draw(entityDir, env, env.World2, obstacleB);
        }

        void Draw(string entityDir, VirtualEnv env, FieldWorld world, string file)
        {
            // The picture size is fixed whatever the field size. For the default 2.4 × 1.8 m
            // field, both axes work out to 250 pixels per metre.
            int W = 600, H = 450;
            using (Bitmap bmp = new Bitmap(W, H, PixelFormat.Format24bppRgb))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                foreach (FieldObject o in world.FieldObjects)
                {
                    if (o.ObjType != FieldObjectType.Block) continue;
                    // The mesh file is read again for every block, including blocks that repeat
                    // the same ObjID.
                    RectangleF box = Footprint(entityDir + env.GetObj(o.ObjID));
                    PointF[] corners = { new PointF(box.Left, box.Top), new PointF(box.Right, box.Top),
                                         new PointF(box.Right, box.Bottom), new PointF(box.Left, box.Bottom) };
                    double a = o.Rot * Math.PI / 180;
                    for (int i = 0; i < 4; i++)
                    {
                        // Each corner is rotated by the yaw, then offset by the block centre. With
                        // Rot 90, corner (1, 0) becomes x = CX, z = CY − 1.
                        float x = o.CX + (float)(corners[i].X * Math.Cos(a) + corners[i].Y * Math.Sin(a));
                        float z = o.CY + (float)(-corners[i].X * Math.Sin(a) + corners[i].Y * Math.Cos(a));
                        // The field centre maps to the picture centre, with larger x drawn further
                        // left and larger z drawn higher. For example, x = 0.6 on a 2.4 m field
                        // gives (0.5 − 0.25)·600 = 150 px.
                        corners[i] = new PointF((0.5f - x / world.Width) * W, (0.5f - z / world.Length) * H);
                    }
                    g.FillPolygon(Brushes.Black, corners);
                }
                using (Stream s = File.Create(file)) bmp.Save(s, ImageFormat.Bmp);
            }
        }

        /// <summary>The x/z extent of the vertices ("v x y z") of a Wavefront mesh.</summary>
        static RectangleF Footprint(string meshFile)
        {
            // The first flag seeds the extent from the first vertex. A mesh with no vertices
            // yields an empty rectangle at the origin.
            float minX = 0, maxX = 0, minZ = 0, maxZ = 0;
            bool first = true;
            foreach (string line in File.ReadAllLines(meshFile))
            {
                string[] v = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (v.Length < 4 || v[0] != "v") continue;
                // The y coordinate is skipped. The invariant culture makes "0.5" parse the same in
                // any locale, and a malformed number throws.
                float x = float.Parse(v[1], CultureInfo.InvariantCulture), z = float.Parse(v[3], CultureInfo.InvariantCulture);
                if (first || x < minX) minX = x;
                if (first || x > maxX) maxX = x;
                if (first || z < minZ) minZ = z;
                if (first || z > maxZ) maxZ = z;
                first = false;
            }
            // Top is the smallest z and Bottom the largest.
            return RectangleF.FromLTRB(minX, minZ, maxX, maxZ);
        }
    }
}
