/*
 * Tests the field model in two ways. FieldTests builds a FieldDesigner from a FieldWorld that
 * holds one blind area plus any extra objects, and from small generated bitmaps with one dark
 * rectangle per rule map. It then queries the area checks, reset and placing points, the map
 * archive format and an agent's movement. FieldWindowTests works through a started ControlForm: it
 * switches worlds, places a robot by clicking the map, keeps an unzipped map for a power user and
 * saves an edited design with Ctrl+F10. Both classes write into the same temporary folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CLR;
using CS.Base.Doc;
using Microsoft.Robotics.Simulation.Engine;
using Xunit;
using ZALVETIA.Rescue;
using ZALVETIA.Rescue.Lib;
using ZALVETIA.Rescue.Map;
using pm = Microsoft.Robotics.PhysicalModel;
using xna = Microsoft.Xna.Framework;

namespace CS.Rescue.Tests
{
    public class FieldTests
    {
        /// <summary>
        /// Shared scratch folder: Picture and the archive test write here, and
        /// FieldWindowTests.Dir() builds the same path.
        /// </summary>
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "csr-field");

        /// <summary>A 60 x 45 picture (2.4 x 1.8 m) with one dark rectangle, in pixels.</summary>
        static string Picture(string name, Rectangle dark)
        {
            // Each picture is 60 by 45 pixels over a 2.4 by 1.8 m field, so one pixel spans 0.04
            // m; a band 5 pixels high is 0.2 m.
            Directory.CreateDirectory(Dir);
            string file = Path.Combine(Dir, name + ".bmp");
            using (var b = new Bitmap(60, 45))
            using (Graphics g = Graphics.FromImage(b))
            {
                // Everything outside the dark rectangle stays white, so Rectangle.Empty, as passed
                // for the background, gives an all-white picture.
                g.Clear(Color.White);
                g.FillRectangle(Brushes.Black, dark);
                b.Save(file);
            }
            return file;
        }

        /// <summary>Box on the left half (x &gt; 0), trap at the top, swamp at the bottom, special zone on the right, an obstacle in the middle.</summary>
        static FieldDesigner TestField(bool blindAreas, params FieldObject[] objects)
        {
            var world = new FieldWorld();
            // The blind area is centred at (0.6, 0.3); the asserts expect x 0.5 to be inside and x
            // 0.3 outside, which fits a 0.4 m span from 0.4 to 0.8.
            world.FieldObjects.Add(new FieldObject { ObjType = FieldObjectType.BlindArea, CX = 0.6f, CY = 0.3f, Width = 0.4f, Length = 0.2f });
            world.FieldObjects.AddRange(objects);
            var field = new FieldDesigner { ID = 0 };
            field.field_info.BackGroundPic = Picture("bg", Rectangle.Empty);
            // The flag decides whether blind areas are loaded; with false, IsInBlindArea reports
            // nothing even at the object's own position.
            field.LoadField2016(ref world, blindAreas);
            // The maps are passed in the order object box, trap, special zone, swamp, obstacle.
            // The rectangles are in pixels; for example, the trap band (0,0,60,5) covers the top
            // 0.2 m of the field.
            field.InitFieldMapInfo(Picture("box", new Rectangle(0, 0, 30, 45)), Picture("trap", new Rectangle(0, 0, 60, 5)),
                Picture("zone", new Rectangle(30, 20, 30, 5)), Picture("swamp", new Rectangle(0, 40, 60, 5)),
                Picture("obstacle", new Rectangle(28, 20, 4, 4)), null);
            return field;
        }

        [Fact]
        public void RuleMapsAnswerForTheirAreas()
        {
            FieldDesigner field = TestField(true);
            // The picture's left half maps to positive x, so x 0.6 is inside the box and x -0.6
            // lies outside it, reported as _1001.
            Assert.Equal(FieldObjectType.D_Start, field.IsInObjectBox(0.6f, 0));
            Assert.Equal(FieldObjectType._1001, field.IsInObjectBox(-0.6f, 0));
            Assert.Equal(FieldObjectType.D_Start, field.IsInObjectBox_Red(0.6f, 0));
            // The trap band is the top 0.2 m, from y 0.7 to 0.9: y 0.85 falls inside and y 0.6
            // does not.
            Assert.True(field.IsInTrap(0, 0.85f));
            Assert.False(field.IsInTrap(0, 0.6f));
            Assert.True(field.IsInSwampLand(0.3f, -0.85f));
            // The zone rectangle (30,20,30,5) covers the picture's right half, which is field x
            // below 0, and rows 20 to 25, about y 0.1 down to -0.1; so y 0 is inside and y 0.3 is
            // not.
            Assert.True(field.IsInSpecialZone(-0.6f, 0));
            Assert.False(field.IsInSpecialZone(-0.6f, 0.3f));
            // The obstacle square (28,20,4,4) is 0.16 m across around the centre, so (0,0) hits
            // it.
            Assert.True(field.IsObstacle(0, 0));
            Assert.True(field.IsInBlindArea(0.5f, 0.25f));
            Assert.False(field.IsInBlindArea(0.3f, 0.25f));
            Assert.False(TestField(false).IsInBlindArea(0.5f, 0.25f));
            // Without the frame the field ends at x ±1.2 and y ±0.9; with the frame, x 1.21 still
            // counts as inside while y -0.96 is outside.
            Assert.False(field.IsOutField_NoFrame(1.19f, -0.89f));
            Assert.True(field.IsOutField_NoFrame(1.21f, 0));
            Assert.False(field.IsOutField_WithFrame(1.21f, 0));
            Assert.True(field.IsOutField_WithFrame(0, -0.96f));
        }

        [Fact]
        public void ResetAndPlacingPointsKeepAwayFromOthers()
        {
            // Two reset points lie on the x axis: one at x 0.5 facing 90 and one at x -0.6 facing
            // 180.
            FieldDesigner field = TestField(false,
                new FieldObject { ObjType = FieldObjectType.ResetPoint, CX = 0.5f, Rot = 90 },
                new FieldObject { ObjType = FieldObjectType.ResetPoint, CX = -0.6f, Rot = 180 });
            var rot = new xna.Vector3(0, 30, 0);
            // The result packs X, Y, Z and yaw; from x 0.3 the nearer point at 0.5 wins, with Y
            // 0.02 as queried and the point's own yaw of 90.
            Assert.Equal(new xna.Vector4(0.5f, 0.02f, 0, 90), field.FindNearestResetPoint(new xna.Vector3(0.3f, 0.02f, 0), rot, new List<xna.Vector3>(), false));
            var other = new List<xna.Vector3> { new xna.Vector3(0.55f, 0, 0.05f) };
            // With another robot at (0.55, 0.05), next to the 0.5 point, the far point at -0.6 is
            // chosen; with the last argument true, the yaw is the robot's own 30 instead of the
            // point's 180.
            Assert.Equal(new xna.Vector4(-0.6f, 0.02f, 0, 30), field.FindNearestResetPoint(new xna.Vector3(0.3f, 0.02f, 0), rot, other, true));

            // The request sits on the obstacle square. The placed point must leave it by at least
            // 0.14 m on one axis, stay KeepAway from the other robot at (0.3, 0) and land within
            // 0.25 m of the request.
            xna.Vector3 placed = field.FindNearestPoint_ForPlacing(new xna.Vector3(0.05f, 0.06f, 0), new List<xna.Vector3> { new xna.Vector3(0.3f, 0, 0) });
            Assert.False(field.IsObstacle(placed.X, placed.Z));
            Assert.True(Math.Abs(placed.X) >= 0.14f || Math.Abs(placed.Z) >= 0.14f);
            Assert.True(xna.Vector3.Distance(placed, new xna.Vector3(0.3f, 0.06f, 0)) >= FieldDesigner.KeepAway);
            Assert.True(xna.Vector3.Distance(placed, new xna.Vector3(0.05f, 0.06f, 0)) < 0.25f);
        }

        [Fact]
        public void ArchiveRoundTripNeedsItsMap()
        {
            // The extracted copy is read back from out/Design/FieldA, so the archive keeps the
            // Design folder name in its entry paths.
            string src = Path.Combine(Dir, "arch", "Design"), out1 = Path.Combine(Dir, "out");
            Directory.CreateDirectory(Path.Combine(src, "FieldA"));
            File.WriteAllText(Path.Combine(src, "FieldA", "a.txt"), "field A");
            string zip = Path.Combine(Dir, "map.rsc");
            Archive.ZipFolder(zip, src + "\\", Archive.GetMap());
            // Clearing the output first means the read-back proves that this extraction wrote the
            // file.
            if (Directory.Exists(out1)) Directory.Delete(out1, true);
            Archive.UnZipFolder(zip, out1, Archive.GetMap());
            Assert.Equal("field A", File.ReadAllText(Path.Combine(out1, "Design", "FieldA", "a.txt")));
            // The stored archive is not readable as a plain zip, so opening it with ZipArchive
            // must throw.
            Assert.ThrowsAny<Exception>(() => new System.IO.Compression.ZipArchive(new MemoryStream(File.ReadAllBytes(zip))).Entries.Count());

            // UnZipFile on zip.enc writes its contents to the same path without the suffix: the
            // assert expects the 3-byte "old" to be replaced by the 7 bytes of "field A", the
            // length of a.txt.
            File.Copy(zip, zip + ".enc", true);
            File.WriteAllText(zip, "old");
            Archive.UnZipFile(zip + ".enc", Archive.GetMap());
            Assert.Equal(new FileInfo(Path.Combine(out1, "Design", "FieldA", "a.txt")).Length, new FileInfo(zip).Length);

            string escaped = Path.Combine(Dir, "escaped.txt");
            File.Delete(escaped);
            using (var ms = new MemoryStream())
            {
                using (var z = new System.IO.Compression.ZipArchive(ms, System.IO.Compression.ZipArchiveMode.Create, true))
                using (var w = new StreamWriter(z.CreateEntry("Design/../../escaped.txt").Open())) w.Write("outside");
                byte[] key = (byte[])Archive.GetMap(), data = ms.ToArray();
                // Each byte is XORed with the key, repeated cyclically over the data, so
                // UnZipFolder reads the result as one of its own archives.
                for (int i = 0; i < data.Length; i++) data[i] ^= key[i % key.Length];
                File.WriteAllBytes(zip, data);
            }
            // Extraction must stop with IOException and leave nothing at the escaped path.
            Assert.Throws<IOException>(() => Archive.UnZipFolder(zip, out1, Archive.GetMap()));
            Assert.False(File.Exists(escaped));
        }

        [Fact]
        public void AgentMovesTurnsAwayAndResets()
        {
            FieldDesigner field = TestField(false);
            // The robot starts far off at (5, 5), so the first Move has nothing in the way.
            var robot = new VisualEntity { Position = new xna.Vector3(5, 0, 5) };
            var agent = new IAgent("Agent.obj", field, new List<VisualEntity> { robot });
            xna.Vector3 start = agent.Position;
            agent.Rotation = new xna.Vector3(0, 0, 0);
            agent.Position = new xna.Vector3(-0.6f, 0, -0.5f);
            // With yaw 0, one Move steps 0.01 m along +Z, from -0.5 to -0.49.
            agent.Move();
            Assert.Equal(-0.49f, agent.Position.Z, 3);
            // A robot 0.19 m ahead blocks the path: the agent stays at -0.49 and turns instead.
            robot.Position = new xna.Vector3(-0.6f, 0, -0.3f);
            agent.Move();
            Assert.Equal(-0.49f, agent.Position.Z, 3);
            Assert.NotEqual(0, agent.Rotation.Y);
            // ResetPose returns the agent to the position it had on construction, which is not on
            // the obstacle square.
            agent.ResetPose();
            Assert.Equal(start, agent.Position);
            Assert.False(field.IsObstacle(start.X, start.Z));
        }
    }

    public class FieldWindowTests
    {
        [Fact]
        public void WorldButtonsSwitchTheViewAndTheRobots()
        {
            ControlForm form = Sim.Start(RscSYS.RSCAppID.RescueA);
            var fieldB = (FieldDesigner)Sim.Entities(form, "Field2");
            // OnClick is invoked directly on the label rather than through a mouse event.
            Sim.Call(Sim.Find<Label>(form, "lb_WorldB"), "OnClick", EventArgs.Empty);
            Assert.Same(fieldB, Sim.Entities(form, "CurField"));
            Assert.Equal(2, ((ViewUpdateEntity)Sim.Entities(form, "ViewUpdater")).FieldID);
            // Switching moves the camera to Z 10, the same area where the map click below places
            // the robot.
            Assert.Equal(10, SimulationEngine.Camera.LookAtPoint.Z);
            Assert.Same(Sim.Entities(form, "FieldMap2"), Sim.Find<PictureBox>(form, "PB_FieldMap").BackgroundImage);
            // Switching worlds also moves Blue1 to the position its team stores for field 2.
            Assert.Equal(Sim.Team(RobotID.Blue1).RobA.PosInFld2, Sim.Robot(form, RobotID.Blue1).Position);

            PictureBox map = Sim.Find<PictureBox>(form, "PB_FieldMap");
            // A left click at the centre of the map picture places the selected robot within 0.3
            // of X 0 and Z 10, and at least KeepAway from Red1.
            Sim.Call(form, "PB_FieldMap_MouseClick", map, new MouseEventArgs(MouseButtons.Left, 1, map.Width / 2, map.Height / 2, 0));
            xna.Vector3 blue = Sim.Robot(form, RobotID.Blue1).Position;
            Assert.InRange(blue.Z, 9.7f, 10.3f);
            Assert.InRange(blue.X, -0.3f, 0.3f);
            Assert.True(xna.Vector3.Distance(blue, Sim.Robot(form, RobotID.Red1).Position) >= FieldDesigner.KeepAway);
            form.Dispose();
        }

        [Fact]
        public void PowerUserKeepsTheUnzippedMap()
        {
            string sys = CSF.Get(CSFolder.RSC_Binary) + "CS.C/RSC/SYS/";
            string marker = CSF.Get(CSFolder.RSC_Binary) + "CS.C/RSC/Map/Design/edited.txt";
            // A first start unpacks the map, so the marker can be written into its Design folder.
            Sim.Start(RscSYS.RSCAppID.RescueA).Dispose();
            File.WriteAllText(marker, "kept");
            Directory.CreateDirectory(sys);
            // The file holds the password; with it present, the next start asks for that password
            // through PasswordForm.
            File.WriteAllText(sys + "CLR_PowerUser.sys", "secret\n");
            try
            {
                // The right password leaves the unpacked map as it is, so the marker survives the
                // restart.
                Sim.Answer<PasswordForm>(f => { Sim.Find<TextBox>(f, "tb_Password").Text = "secret"; Sim.Find<Button>(f, "bt_OK").PerformClick(); });
                Sim.Start(RscSYS.RSCAppID.RescueA).Dispose();
                Assert.True(File.Exists(marker));
                // A wrong password gets the ordinary start: the map is unpacked again and the
                // marker is gone.
                Sim.Answer<PasswordForm>(f => { Sim.Find<TextBox>(f, "tb_Password").Text = "guess"; Sim.Find<Button>(f, "bt_OK").PerformClick(); });
                Sim.Start(RscSYS.RSCAppID.RescueA).Dispose();
                Assert.False(File.Exists(marker));
            }
            finally
            {
                // Removing the file keeps later starts from asking for a password.
                File.Delete(sys + "CLR_PowerUser.sys");
            }
        }

        [Fact]
        public void CtrlF10SavesTheFieldDesignAndItsObstaclePictures()
        {
            ControlForm form = Sim.Start(RscSYS.RSCAppID.RescueA);
            string archive = (string)Sim.Get(form, "Map_ArchiveFile");
            // Ctrl+F10 rewrites the shipped map archive, so its bytes are kept here and written
            // back even if a check throws.
            byte[] shipped = File.ReadAllBytes(archive);
            try { CtrlF10(form); }
            finally { File.WriteAllBytes(archive, shipped); }
            form.Dispose();
        }

        static void CtrlF10(ControlForm form)
        {
            var blocks = (List<TriangleMeshEnvironmentEntity>)Sim.Entities(form, "EnObjs");
            // Moving the first block 0.2 m along X gives a design that differs from the shipped
            // one.
            blocks[0].Position += new xna.Vector3(0.2f, 0, 0);
            string design = (string)Sim.Get(form, "Map_DesignDir");
            // Answers the confirmation that Ctrl+F10 shows before saving.
            Sim.AnswerMessage("Yes");
            Sim.PressWithControl(form, Keys.F10);

            var saved = (VirtualEnv)Archive.Load_XMLObj(design + "Field.fd", typeof(VirtualEnv));
            FieldObject moved = saved.World1.FieldObjects.First(o => o.ObjType == FieldObjectType.Block);
            Assert.Equal(blocks[0].Position.X, moved.CX, 3);
            var field = new FieldDesigner();
            field.field_info.BackGroundPic = design + "FieldA/Background.bmp";
            field.LoadField2016(ref saved.World1, false);
            string a = design + "FieldA/";
            // A FieldDesigner rebuilt from the saved files tests the regenerated obstacle picture:
            // the block's new spot is an obstacle and its old spot, 0.2 m back, is not.
            field.InitFieldMapInfo(a + "ObjectBox.bmp", a + "Trap.bmp", a + "SpecialZone.bmp", a + "SwampLand.bmp", a + "Obstacle.bmp", null);
            Assert.True(field.IsObstacle(moved.CX, moved.CY));
            Assert.False(field.IsObstacle(moved.CX - 0.2f, moved.CY));

            string unzipped = Path.Combine(Dir(), "check");
            if (Directory.Exists(unzipped)) Directory.Delete(unzipped, true);
            // The archive must hold the same Field.fd as the design folder.
            Archive.UnZipFolder((string)Sim.Get(form, "Map_ArchiveFile"), unzipped, Archive.GetMap());
            Assert.Equal(File.ReadAllText(design + "Field.fd"), File.ReadAllText(Path.Combine(unzipped, "Design", "Field.fd")));
        }

        /// <summary>
        /// Same folder as the FieldTests scratch folder.
        /// </summary>
        static string Dir() => Path.Combine(Path.GetTempPath(), "csr-field");
    }
}
