/*
 * Exercises the minion editing library in a browser test run: color parsing, painting minion trees
 * from JSON into the page, deleting them, and storing and reading a package. The static
 * constructor sets theme URIs and replaces FileBlobBase's store and retrieve steps with this
 * class's session-storage versions, keeping the original retrieval as a fallback. Every instance
 * shares one static #TestBox element as the host for painted canvases. Tree data is passed through
 * MinionEditVerifier.NewTestData so each test paints under its own ids. Some tests check the
 * Minion registry count as an absolute number and others relative to the count at their start, so
 * minions left on the page by one test change what absolute counts see.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Html;
using System.Serialization;
using MinionsEdit.Classes;
using MinionsEdit.Tests;
using Minions.Classes;
using Awaiter;
using jQueryApi;
using Sytenex.Classes;
using ThemeChain;
using System.Testing;
using Storage = Sytenex.Storage;

namespace MinionLib.Tests
{
    [SuppressMessage("Microsoft.Performance", "CA1812", Justification = "Tests don't have internal consumers. They're only compiled into .test.js scripts.")]
    internal sealed class MinionLibTests : TestClass
    {
        /// <summary>
        /// Assigned to ThemeBase.AppUri by the static constructor, before any test runs.
        /// </summary>
        private const string AppUri = "http://localhost/nexus/App";
        private const string ScriptsUri = "http://localhost/nexus/Scripts";
        private const string MediaImgUri = "http://localhost/nexus/Scripts/Media/Img";
        private const string TestCss = "http://localhost/nexus/Scripts/Css/Minions.css";
        private const string MasterCss = "http://localhost/nexus/Scripts/Css/Master.css";
        /// <summary>
        /// Zero-millisecond timeout used to resume the test engine on the next timer turn rather
        /// than synchronously.
        /// </summary>
        private const int Delay = 0;
        /// <summary>
        /// A tree of five minions: a root with children TestChildId100, TestChildId101 and
        /// TestChildId102, where TestChildId101 holds the grandchild TestChildId200. Painting it
        /// registers five minions, which is where the counts of 5 and 6 in the tests come from.
        /// </summary>
        private const string TestMinionString =
            @"{
                ""id"": ""TestMinionId100"",
                ""css"": {
                    ""border-radius"": ""20px"",
                    ""-moz-border-radius"": ""20px"",
                    ""-webkit-border-radius"": ""20px"",
                    ""border-style"": ""solid"",
                    ""border-width"": ""1px"",
                    ""border-color"": ""rgba(0, 0, 0, 1)""
                },
                ""scale"": 1,
                ""dim"": {
                    ""width"": 200,
                    ""height"": 267.27
                },
                ""pos"": {
                    ""top"": 100,
                    ""left"": 520
                },
                ""relative"": false,
                ""selecTo"": """",
                ""html"": ""<div><img class='GigC' src='https://photos.example/test/sample-image-1.jpg'></div>"",
                ""type"": ""DropImage"",
                ""classNames"": ""DropImage"",
                ""hasHeight"": false,
                ""floated"": false,
                ""embedded"": false,
                ""offsetParentWidth"": 0,
                ""offsetParentHeight"": 0,
                ""initialWidth"": 200,
                ""minions"": {
                    ""TestChildId100"": {
                        ""id"": ""TestChildId100"",
                        ""css"": {
                            ""-webkit-border-radius"": ""20px"",
                            ""border-radius"": ""20px"",
                            ""-moz-border-radius"": ""20px"",
                            ""border-style"": ""none"",
                            ""border-width"": ""0px"",
                            ""border-color"": ""rgba(0, 0, 0, 1)""
                        },
                        ""scale"": 0.5,
                        ""dim"": {
                            ""width"": 45,
                            ""height"": 45
                        },
                        ""pos"": {
                            ""top"": -10,
                            ""left"": 100
                        },
                        ""relative"": true,
                        ""selecTo"": """",
                        ""html"": ""<div><img class='GigC' src='http://localhost/nexus/App/md/img/Icons/minion.png'></div>"",
                        ""type"": ""DropImage"",
                        ""classNames"": ""DropImage"",
                        ""hasHeight"": false,
                        ""floated"": false,
                        ""embedded"": false,
                        ""snapWidth"": 45,
                        ""offsetParentWidth"": 200,
                        ""offsetParentHeight"": 267.27
                    },
                    ""TestChildId101"": {
                        ""id"": ""TestChildId101"",
                        ""css"": {
                            ""border-radius"": ""20px"",
                            ""-moz-border-radius"": ""20px"",
                            ""-webkit-border-radius"": ""20px"",
                            ""border-style"": ""solid"",
                            ""border-width"": ""2px"",
                            ""border-color"": ""rgba(0, 0, 0, 1)""
                        },
                        ""scale"": 0.5,
                        ""dim"": {
                            ""width"": 60,
                            ""height"": 60
                        },
                        ""pos"": {
                            ""top"": 80,
                            ""left"": 140
                        },
                        ""relative"": true,
                        ""selecTo"": """",
                        ""html"": ""<div><img class='GigC' src='http://localhost/nexus/App/md/img/Icons/minion.png'></div>"",
                        ""type"": ""DropImage"",
                        ""classNames"": ""DropImage"",
                        ""hasHeight"": false,
                        ""floated"": false,
                        ""embedded"": false,
                        ""snapWidth"": 60,
                        ""offsetParentWidth"": 200,
                        ""offsetParentHeight"": 267.27,
                        ""minions"": {
                            ""TestChildId200"": {
                                ""id"": ""TestChildId200"",
                                ""css"": {
                                    ""-webkit-border-radius"": ""20px"",
                                    ""border-radius"": ""20px"",
                                    ""-moz-border-radius"": ""20px"",
                                    ""border-style"": ""solid"",
                                    ""border-width"": ""1px"",
                                    ""border-color"": ""rgba(0, 0, 0, 1)""
                                },
                                ""scale"": 0.5,
                                ""dim"": {
                                    ""width"": 45,
                                    ""height"": 45
                                },
                                ""pos"": {
                                    ""top"": -10,
                                    ""left"": 100
                                },
                                ""relative"": true,
                                ""selecTo"": """",
                                ""html"": ""<div><img class='GigC' src='http://localhost/nexus/App/md/img/Icons/minion.png'></div>"",
                                ""type"": ""DropImage"",
                                ""classNames"": ""DropImage"",
                                ""hasHeight"": false,
                                ""floated"": false,
                                ""embedded"": false,
                                ""snapWidth"": 45,
                                ""offsetParentWidth"": 200,
                                ""offsetParentHeight"": 267.27
                            }
                        }
                    },
                    ""TestChildId102"": {
	                    ""id"": ""TestChildId102"",
	                    ""css"": {
		                    ""font-family"": ""Calibri"",
		                    ""font-size"": ""14pt"",
		                    ""color"": ""rgb(255, 204, 0)"",
		                    ""border-style"": ""solid"",
		                    ""border-color"": ""rgba(255,100,50,1)"",
		                    ""border-width"": ""1px"",
                            ""padding-top"": ""1px"",
                            ""padding-left"": ""1px"",
                            ""padding-right"": ""1px"",
                            ""padding-bottom"": ""1px""
	                    },
                        ""scale"": 0.5,
	                    ""dim"": {
		                    ""width"": 100,
		                    ""height"": 14
	                    },
	                    ""pos"": {
		                    ""top"": 112.5,
		                    ""left"": 20
	                    },
	                    ""relative"": true,
                        ""hasFont"": true,
	                    ""selecTo"": ""#PageGigs"",
	                    ""html"": ""<div><div class=\""GigC\"">Some text</div></div>"",
	                    ""hasHeight"": true,
	                    ""type"": ""TextItem"",
	                    ""classNames"": ""TextItem"",
	                    ""floated"": false,
	                    ""embedded"": false,
	                    ""tilt"": 0,
                        ""snapWidth"": 100,
                        ""offsetParentWidth"": 200,
                        ""offsetParentHeight"": 267.27
                    }
                }
            }";
        /// <summary>
        /// Canvas settings handed to MiCanvas for both canvases painted in TestCreateMinionsEdit,
        /// each from its own parse.
        /// </summary>
        private const string TestMinionCanvas =
        @"{
            ""css"": {
                ""background"": ""center bottom no-repeat"",
                ""background-image"": ""none"",
                ""background-color"": ""#0F0"",
                ""min-height"": ""500px"",
                ""color"": ""#DDD""
            },
            ""interval"": 5000,
            ""slide"": 0
        }";

        /// <summary>
        /// Holds the name Helpers.MethodName returns for Evo.Trigger, taken from a script literal
        /// of the method reference.
        /// </summary>
        public static readonly string TriggerName = Helpers.MethodName(Script.Literal("'{0}'", new Action<string, object>(Evo.Trigger)));
        /// <summary>
        /// Static field initializers run before the static constructor body, so this captures
        /// FileBlobBase's own retrieval before the constructor overwrites that field;
        /// RetrieveBlobStringAw falls back to it.
        /// </summary>
        private static readonly Action<Await, string, string, Dictionary> OrgRetrieveBlobStringAw = FileBlobBase.RetrieveBlobStringAw;
        /// <summary>
        /// Static so the #TestBox host is created once and shared by every test instance.
        /// </summary>
        private static jQueryObject _fx;
        /// <summary>
        /// A single childless DropImage minion; TestCreateMinionsEdit paints it as the second
        /// canvas, which adds one to the registry.
        /// </summary>
        private readonly Dictionary<string, object> TestMinion = new Dictionary<string, object>(
            "id",
            "TestMinion1",
            "css",
            new Dictionary(
                "font-size", "7.5pt"
            ),
            "dim",
            new Dictionary(
                "width", 400,
                "height", 269
            ),
            "pos",
            new Dictionary(
                "top", 100,
                "left", 100
            ),
            "type",
            "DropImage",
            "classNames",
            "DropImage",
            "floated",
            false,
            "embedded",
            false,
            "hasHeight",
            false,
            "html",
            "<div><img class='GigC' src='https://photos.example/test/sample-image-2.jpg'></div>"
            );
        
        /// <summary>
        /// Runs once before any test: configures theme URIs and units and makes Await pass
        /// exceptions on.
        /// </summary>
        static MinionLibTests()
        {
            ThemeBase.AppUri = AppUri;
            ThemeBase.ScriptsUri = ScriptsUri;
            ThemeBase.MediaImgUri = MediaImgUri;
            ThemeBase.StdUnits = "px";
            Await.PassExceptions = true;
            Storage.SetLocal("DevPassword", "<dev-password>");
            // Script.Value takes the stored curate password when one is set, otherwise the dev
            // password saved just above.
            FileBlobBase.Password = Script.Value((string)Storage.GetLocal(ThemeBase.CuratePasswordKey), (string)Storage.GetLocal("DevPassword"));
            // Overwrites the named static fields on FileBlobBase, so any call through
            // FileBlobBase.OutPkgStringAw or RetrieveBlobStringAw, including the calls in
            // TestStorePackage, reaches the session-storage versions in this class.
            Type.SetField(typeof(FileBlobBase), FileBlobBase.OutPkgStringAwName, new Action<Await, StoreParams>(OutPkgStringAw));
            Type.SetField(typeof(FileBlobBase), FileBlobBase.RetrieveBlobStringAwName, new Action<Await, string, string, StoreParams>(RetrieveBlobStringAw));
        }

        /// <summary>
        /// Builds the shared host on first construction only: a relatively positioned, full-width,
        /// 500-pixel-high box with the MinionContainer class, appended to the body.
        /// </summary>
        public MinionLibTests()
        {
            if (_fx == null)
            {
                _fx = jQuery.FromHtml("<div id='TestBox'/>")
                    .AppendTo(Document.Body)
                    .CSS(new Dictionary(
                        "position", "relative",
                        "width", "100%",
                        "height", 500,
                        "border", "1px dotted blue"
                        ))
                    .AddClass("MinionContainer");
            }
        }

        /// <summary>
        /// Loads the two style sheets through an Await and holds the test engine until a zero-delay
        /// timeout resumes it. InstallPageGear runs synchronously, before that timeout fires.
        /// </summary>
        internal void TestMinionEditInitialize()
        {
            new Await()
                .LoadCss(Uri.Uniqueify(MasterCss))
                .LoadCss(Uri.Uniqueify(TestCss))
                .Commit();

            TestEngine.WaitForAsyncCompletion();

            Window.SetTimeout(()=> { TestEngine.ResumeOnAsyncCompleted(); }, Delay);
            MiPageGear.InstallPageGear();
        }

        /// <summary>
        /// Each case parses a CSS color string and compares all four channels with a color built by
        /// hand.
        /// </summary>
        internal void TestColorLib()
        {
            var c1 = new NColor().R(128).G(128).B(128).A(0.5);
            var c2 = new NColor().R(128).G(0).B(255).A(1);
            var c3 = new NColor().R(255).G(0).B(170).A(1);
            var c4 = new NColor().R(255).G(0).B(170).A(1);
            var c5 = new NColor().R(255).G(0).B(170).A(0.6);
            var c6 = new NColor().R(255).G(0).B(170).A(0.6);

            //Act
            var test1 = Xcompare("rgba(128,128,128,.5)", c1);
            // On failure the message shows the input string, the expected color and what the
            // parser produced, all in rgba form.
            Assert.IsTrue(test1, String.Format("{0} = {1} is {2}", "rgba(128,128,128,.5)", c1.ToRgba(), new NColor().Parse("rgba(128,128,128,.5)").ToRgba()));
            var test2 = Xcompare("rgb(128, 0, 255)", c2);
            Assert.IsTrue(test2, String.Format("{0} = {1} is {2}", "rgb(128, 0, 255)", c2.ToRgba(), new NColor().Parse("rgb(128, 0, 255)").ToRgba()));
            // Hex cases expect #F0A to expand to FF00AA and the alpha-first forms #99FF00AA and
            // #9F0A to give alpha 0x99 / 255 = 153 / 255 = 0.6.
            var test3 = Xcompare("#FF00AA", c3);
            Assert.IsTrue(test3, String.Format("{0} = {1} is {2}", "#FF00AA", c3.ToRgba(), new NColor().Parse("#FF00AA").ToRgba()));
            var test4 = Xcompare("#F0A", c4);
            Assert.IsTrue(test4, String.Format("{0} = {1} is {2}", "#F0A", c4.ToRgba(), new NColor().Parse("#F0A").ToRgba()));
            var test5 = Xcompare("#99FF00AA", c5);
            Assert.IsTrue(test5, String.Format("{0} = {1} is {2}", "#99FF00AA", c5.ToRgba(), new NColor().Parse("#99FF00AA").ToRgba()));
            var test6 = Xcompare("#9F0A", c6);
            Assert.IsTrue(test6, String.Format("{0} = {1} is {2}", "#9F0A", c6.ToRgba(), new NColor().Parse("#9F0A").ToRgba()));
        }

        /// <summary>
        /// Paints the five-minion tree without a canvas or host element, then deletes the root with
        /// its children.
        /// </summary>
        internal void TestMinionEditNoCanvas()
        {
            // Renames the root to t1a and its three children to t1b, t1c and t1d; the grandchild
            // keeps TestChildId200.
            var test = MinionEditVerifier.NewTestData((MinionData)Json.Parse(TestMinionString), new[] { "t1a", "t1b", "t1c", "t1d" });
            var m1 = (MinionEdit)new MinionEdit().SetData(test).Paint();
            var m1Id = m1.Id;

            // Assert
            Assert.IsTrue(m1.Data.id != null && Type.GetScriptType(m1.Data.id) == "string", "Minion 1 is created");
            Assert.IsTrue(jQuery.Select("#" + m1.Data.id).Length > 0, "Minion 1 is in the document");
            Assert.IsTrue(m1.Element.Is(":visible"), "Minion 1 is visible");
            Assert.IsTrue(jQuery.Select("#t1b").Length > 0, "Child minion 1 is in the document");
            Assert.IsTrue(jQuery.Select("#t1c").Length > 0, "Child minion 2 is in the document");
            // Five is the root, three children and the grandchild. The check is absolute, so it
            // expects no other minions registered at this point.
            Assert.IsTrue(Minion.Count == 5, String.Format("Minion count is {0} and should be 5", Minion.Count));

            // Act
            m1.DeleteMinion(true);
            // Logs whatever is still registered after the delete, to help read a failure of the
            // checks below.
            foreach (var pair in Minion.All)
            {
                Inform.Debug("All contains {0}", pair.Key);
            }

            // Assert
            Assert.IsTrue(jQuery.Select("#" + m1Id).Length == 0, "Minion 1 is no longer in the document");
            Assert.IsTrue(jQuery.Select("#t1b").Length == 0, "Child minion 1 is no longer in the document");
            Assert.IsTrue(jQuery.Select("#t1c").Length == 0, "Child minion 2 is no longer in the document");
            Assert.IsTrue(Minion.GetMinionById(m1Id) == null, "Minion 1 is not in the AllMinions list");
            // Deleting the root with true must empty the registry, grandchild included.
            Assert.IsTrue(Minion.Count == 0, String.Format("Minion count is {0} and should be 0", Minion.Count));
        }

        /// <summary>
        /// Paints two canvases into the shared host, verifies each tree, fires a repaint on both
        /// and verifies again.
        /// </summary>
        internal void TestCreateMinionsEdit()
        {
            // Assert
            Assert.IsTrue(_fx.Length > 0, "Has qUnit scale document element");

            // Arrange
            var testCanvas = new MiCanvas((MiCanvasData)Json.Parse(TestMinionCanvas));
            var test = MinionEditVerifier.NewTestData((MinionData)Json.Parse(TestMinionString), new[] { "t2a", "t2b", "t2c", "t2d" });
            
            // Act
            var m1 = new MiCanvasEdit().BecomeCanvas(testCanvas).SetHost(_fx).SetDb("pg/gigs/test", "curator").SetData(test).Paint();
            MinionEditVerifier.Verify(m1.Id);

            // Arrange
            var testCanvas2 = new MiCanvas((MiCanvasData)Json.Parse(TestMinionCanvas));

            // Act
            var m2 = new MiCanvasEdit();
            // TestMinion is cast through object to MinionData; the same dictionary instance is
            // painted on each run.
            m2.BecomeCanvas(testCanvas2).SetHost(_fx).SetDb("pg/gigs/test", "curator").SetData((MinionData)(object)TestMinion).Paint();
            MinionEditVerifier.Verify(m2.Id);

            // Test paint event
            var m1Id = m1.Id;
            var m2Id = m2.Id;
            // Each Evo fires the canvas RePaint method; the following Verify calls check both
            // trees still hold up afterwards.
            new Evo().FireWith(m1.RePaint);
            new Evo().FireWith(m2.RePaint);
            MinionEditVerifier.Verify(m1Id);
            MinionEditVerifier.Verify(m2Id);
            // Six is the five-minion tree plus the single TestMinion.
            Assert.IsTrue(Minion.Count == 6, String.Format("Minion count is {0} and should be 6", Minion.Count));

            // This will force a reflow of elements here.
            Window.SetTimeout(MeasureEmWidth, 1000);
        }

        /// <summary>
        /// Checks that DeleteMinion(true) removes a minion from the page, the registry and its
        /// parent's data, and that DeleteMinion(false) removes it from the page and the registry
        /// but leaves its data.
        /// </summary>
        internal void TestDeleteMinionsEdit()
        {
            // Arrange: a tree of five with ids of its own, the grandchild (t3e) renamed first, beside
            // the canvases that the earlier tests leave on the page.
            var count = Minion.Count;
            var data = (MinionData)Json.Parse(TestMinionString);
            // NewTestData renames only direct children, so the grandchild is renamed here first:
            // the child keeps its id TestChildId101 and its one child becomes t3e.
            MinionEditVerifier.NewTestData(data.minions["TestChildId101"], new[] { "TestChildId101", "t3e" });
            var m1 = new MinionEdit();
            m1.HostElement = _fx;
            // Root t3a, children t3b, t3c and t3d in key order, with t3c the former TestChildId101
            // holding t3e.
            m1.SetData(MinionEditVerifier.NewTestData(data, new[] { "t3a", "t3b", "t3c", "t3d" })).Paint();

            // Act
            Minion.GetMinionById("t3c").DeleteMinion(true);
            // Of the five, t3c, t3e and t3b leave the registry, so t3a and t3d remain: count + 2.
            Minion.GetMinionById("t3b").DeleteMinion(false);

            // Assert
            Assert.IsTrue(jQuery.Select("#t3c, #t3e").Length == 0 && Minion.GetMinionById("t3e") == null, "t3c and its child have left the page and Minion.All");
            Assert.IsTrue(!Type.HasField(m1.Data.minions, "t3c"), "t3c is gone from the parent's data");
            Assert.IsTrue(jQuery.Select("#t3b").Length == 0 && Type.HasField(m1.Data.minions, "t3b"), "t3b has left the page and stays in the data");
            Assert.IsTrue(Minion.Count == count + 2, String.Format("Minion count is {0} and should be {1}", Minion.Count, count + 2));

            // Act
            m1.DeleteMinion(true);

            // Assert
            Assert.IsTrue(jQuery.Select("#t3a").Length == 0 && Minion.Count == count, String.Format("Minion count is {0} and should be {1}", Minion.Count, count));
        }

        /// <summary>
        /// A package stored through FileBlobBase's store step reads back through its retrieval step,
        /// both being the overrides that the static constructor installs.
        /// </summary>
        internal void TestStorePackage()
        {
            // Arrange
            var pm = new StoreParams();
            pm.partitionKey = "pg/gigs/test";
            pm.rowKey = Formulas.NewId;
            pm.content = "{\"id\": \"t4a\"}";
            var awp = new Await();

            // Act
            FileBlobBase.OutPkgStringAw(awp, pm);
            // Both replacement methods call Done before returning, so Result is already set when
            // the assertion below reads it.
            FileBlobBase.RetrieveBlobStringAw(awp, pm.partitionKey, pm.rowKey, null);

            // Assert
            Assert.IsTrue((string)awp.Result == pm.content, String.Format("The package reads back as {0}", awp.Result));
        }

        /// <summary>
        /// NewTestData refuses an id that cannot go into a "#" selector, and gives the children beyond
        /// the supplied ids new ids in place of their old keys.
        /// </summary>
        internal void TestNewTestDataIds()
        {
            var thrown = false;
            try
            {
                MinionEditVerifier.NewTestData((MinionData)Json.Parse(TestMinionString), new[] { "t5a", "t5 b" });
            }
            catch (Exception)
            {
                thrown = true;
            }
            Assert.IsTrue(thrown, "An id with a space throws");

            // With two ids and three children, the first child becomes t5b and the other two get
            // Formulas.NewId.
            var data = MinionEditVerifier.NewTestData((MinionData)Json.Parse(TestMinionString), new[] { "t5a", "t5b" });
            Assert.IsTrue(data.minions.Count == 3, String.Format("{0} children and should be 3", data.minions.Count));
            foreach (var pair in data.minions)
            {
                // Each child's data id must match its new key, and no key may still be an old
                // TestChildId name.
                Assert.IsTrue(pair.Value.id == pair.Key && pair.Key.IndexOf("TestChildId") < 0, String.Format("{0} has a new id", pair.Key));
            }

            // Renaming again with the same ids keeps the child whose new id is its old key.
            MinionEditVerifier.NewTestData(data, new[] { "t5a", "t5b" });
            // The first child is renamed from t5b to t5b; that it survives shows old keys are
            // removed before the renamed entries go back.
            Assert.IsTrue(data.minions.Count == 3 && Type.HasField(data.minions, "t5b"), String.Format("{0} children after renaming again and should be 3", data.minions.Count));
        }

        /// <summary>
        /// Writes the content of a store request to the browser console, only when a console exists
        /// on the window.
        /// </summary>
        public void EvoStoreBlobStringAw(Dictionary data)
        {
            if (Type.HasField(Window.Self, "console"))
            {
                Script.Literal("console.log('OUTPUT OF OutPkgStringAw')");
                Script.Literal("console.log({0})", data["content"]);
            }
        }

        /// <summary>
        /// Session-storage store step installed in place of FileBlobBase's: content goes under the
        /// key partitionKey joined with rowKey. It sets no Result, only signals Done.
        /// </summary>
        public static void OutPkgStringAw(Await awp, StoreParams pm)
        {
            Inform.Debug("OutPkgStringAw {0}", Uri.Join(pm.partitionKey, pm.rowKey));
            var key = Uri.Join(pm.partitionKey, pm.rowKey);
            Storage.SetSession(key, pm.content);
            awp.Done();
        }

        /// <summary>
        /// Session-storage retrieval installed in place of FileBlobBase's, using the same joined
        /// key as OutPkgStringAw.
        /// </summary>
        public static void RetrieveBlobStringAw(Await awp, string partitionKey, string rowKey, StoreParams pm)
        {
            Inform.Debug("RetrieveBlobStringAw {0}", Uri.Join(partitionKey, rowKey));
            var key = Uri.Join(partitionKey, rowKey);
            var str = (string)Storage.GetSession(key);
            // Nothing stored this session under the key, so the request goes to the original
            // retrieval captured before the override, with pm cast to the Dictionary that delegate
            // takes.
            if (str == null)
            {
                OrgRetrieveBlobStringAw(awp, partitionKey, rowKey, (Dictionary)(object)pm);
            }
            else
            {
                awp.Result = str;
                awp.Done();
            }
        }

        /// <summary>
        /// Parses c1 and compares red, green, blue and alpha with x1; any one channel differing
        /// gives false.
        /// </summary>
        public static bool Xcompare(string c1, NColor x1)
        {
            var c2 = new NColor().Parse(c1);
            return c2.Red == x1.Red && c2.Green == x1.Green && c2.Blue == x1.Blue && c2.Alpha == x1.Alpha;
        }

        private static void MeasureEmWidth()
        {
            // Appends a 20000-pixel-wide, 20000-pixel-font box and a 22.5em box to #t2a, logs the
            // em box's width, then removes the first box.
            var origWidth = jQuery.FromHtml("<div style='position:absolute;width:20000px;font-size:20000px'/>").AppendTo("#t2a");
            var test = jQuery.FromHtml("<div style='position:absolute;width:22.5em;font-size:1em'/>").AppendTo("#t2a");
            Inform.Debug("Jam = {0}", test.GetWidth());
            origWidth.Remove();
        }
    }
}
