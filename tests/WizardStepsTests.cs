/*
 * Exercises the wizard's map services step through the callbacks its script sends, and checks the
 * page the probe saves from the wizard state. Visit holds one signed-in session: it signs in, lets
 * the probe page fill the wizard state, then fetches the step, whose HTML supplies the hidden
 * fields and checked radio buttons posted with every later callback. Add defines a local
 * connection, expands it and picks a service in the services browser; Select, Click and the
 * properties panel callbacks then act on the selected services. Save asks the probe to write the
 * saved page, so assertions see what the session holds at that moment.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The wizard's map services step, signed in, opened after the probe put the template's
    /// model into the wizard state, driven by its callbacks as its script sends them.
    /// </summary>
    [Collection("Probe site")]
    public class WizardStepsTests
    {
        private const string Step = "Modules/Applications/Wizard/SelectLayersStep.aspx";
        /// <summary>
        /// The browser sits inside the step's dataSourceDiscovery control; its children are named
        /// by appending '$'.
        /// </summary>
        private const string Browser = "dataSourceDiscovery$ServicesBrowser";
        private readonly ProbeSite site;

        public WizardStepsTests(ProbeSite site)
        {
            this.site = site;
        }

        /// <summary>One visit of the step: its hidden fields and session, and its callbacks.</summary>
        private class Visit : IDisposable
        {
            private readonly HttpClient client;

            public Visit(ProbeSite site)
            {
                client = site.CreateClient();
                // Order matters for the one session: sign in, fill the wizard state, then fetch
                // the step.
                SiteHost.SignIn(client, "GISLAB\\admin", "admin-pass");
                client.GetStringAsync("Probe/Wizard.aspx").Wait();
                Page = client.GetStringAsync(Step).Result;
            }

            public string Page { get; private set; }

            /// <summary>A callback, posted with the page's form as the client does, the checked radio buttons too.</summary>
            public string Callback(string target, string argument)
            {
                // Always posts the fields of Page as first fetched; Reopen returns new HTML
                // without replacing it.
                return Regex.Unescape(SiteHost.Callback(client, Step, Page, target, argument));
            }

            /// <summary>The callback of a callback button with its arguments.</summary>
            public string Click(string button, string arguments = "")
            {
                // A button is posted as a callback target by its id; arguments is the form-encoded
                // rest of the parameter, for example 'primarymapresource=World'.
                return Callback(button, arguments);
            }

            /// <summary>Selects the node of the selected services tree with the text.</summary>
            public string Select(string text, string html = null)
            {
                // html lets a node be found in a callback answer, such as the one Add returns,
                // when the node is not in the first page.
                return Callback("SelectedMapServicesTree", "EventArg=nodeClicked&nodeID=" + SiteHost.NodeId(html ?? Page, text));
            }

            /// <summary>Picks a service of the local server in the services browser.</summary>
            public string Add(string service)
            {
                // The definer's answer is joined to the page, so the localhost node is found
                // whether it comes back in the answer or was already listed.
                string connections = Callback(Browser + "$localDefiner", "EventArg=ok&definition=localhost") + Page;
                string tree = Callback(Browser + "$tree", "EventArg=expanded&Value=true&nodeID=" + SiteHost.NodeId(connections, "localhost - ArcGIS Server Local"));
                Callback(Browser + "$tree", "EventArg=nodeClicked&nodeID=" + SiteHost.NodeId(tree, service));
                // Returns the pick's answer, which holds the new service's node for Select and
                // expansion.
                return Callback(Browser, "EventArg=pick");
            }

            /// <summary>Opens the step again, as the wizard does when the user comes back to it.</summary>
            public string Reopen()
            {
                // Fresh HTML for assertions only; Page stays as it was.
                return client.GetStringAsync(Step).Result;
            }

            public string Save(string name)
            {
                // The name is passed to the probe as save=NAME; the answer is the saved page.
                return client.GetStringAsync("Probe/Wizard.aspx?save=" + name).Result;
            }

            public void Dispose()
            {
                client.Dispose();
            }
        }

        [Fact]
        public void AddsAServiceWithItsLayers()
        {
            using (Visit visit = new Visit(site))
            {
                // The wizard state filled by the probe already lists World.
                Assert.Contains("World", visit.Page);
                string added = visit.Add("Towns");
                Assert.Contains("onMapResourceAdded(\"Towns\")", added);
                // Expanding the added service in the selected services tree lists its layer
                // Parcels.
                string expanded = visit.Callback("SelectedMapServicesTree", "EventArg=expanded&Value=true&nodeID=" + SiteHost.NodeId(added, "Towns"));
                Assert.Contains("Parcels", expanded);
                // Only the text 'Towns (' is checked, so the plain name may still appear.
                Assert.DoesNotContain("Towns (", visit.Reopen());
            }
        }

        [Fact]
        public void RefusesAServiceOfAnotherSpatialReferenceOnceThePrimaryIsSet()
        {
            using (Visit visit = new Visit(site))
            {
                // With World set as primary first, adding Towns is answered with the failure
                // message and no add script.
                visit.Click("btnSetPrimaryMapResource", "primarymapresource=World");
                string added = visit.Add("Towns");
                Assert.Contains("showServiceAddFailedMessage(", added);
                Assert.DoesNotContain("onMapResourceAdded", added);
            }
        }

        [Fact]
        public void OrdersRemovesAndSetsThePrimaryService()
        {
            using (Visit visit = new Visit(site))
            {
                visit.Select("Towns", visit.Add("Towns"));
                // Towns is selected; moving it down answers '0|[]', the same answer a second move
                // up gives once Towns is first.
                Assert.Equal("0|[]", visit.Click("btnDownCallback"));
                Assert.Matches("Towns.*World", Regex.Replace(visit.Click("btnUpCallback"), "\\s+", " "));
                Assert.Equal("0|[]", visit.Click("btnUpCallback"));
                // Making Towns primary answers a script that sets the preview image.
                Assert.Contains("mapImage.src='data:image/png", visit.Click("btnSetPrimaryMapResource", "primarymapresource=Towns"));
                Assert.Contains("PrimaryMapResource=\"Towns\"", visit.Save("primary"));
                // Delete acts on the selected service, Towns.
                Assert.Contains("onMapResourceRemoved(\"Towns\")", visit.Click("btnDelete"));
                string saved = visit.Save("removed");
                Assert.DoesNotContain("Towns", saved);
                Assert.Contains("Name=\"World\"", saved);
            }
        }

        [Fact]
        public void ChangesServicePropertiesAndLayerFormats()
        {
            using (Visit visit = new Visit(site))
            {
                string added = visit.Add("Towns");
                Assert.Contains("\"id\":\"Visibility\",\"kind\":\"boolean\"", visit.Select("Towns", added));
                // Each setting is its own callback; together they appear in DisplaySettings below,
                // between Dpi and TransparentBackground, which were not changed.
                visit.Callback("MapServicesPropertiesPanel", "EventArg=propertyChange&id=Visibility&value=False");
                visit.Callback("MapServicesPropertiesPanel", "EventArg=propertyChange&id=Transparency&value=40");
                visit.Callback("MapServicesPropertiesPanel", "EventArg=propertyChange&id=ImageFormat&value=JPG");
                visit.Callback("MapServicesPropertiesPanel", "EventArg=propertyChange&id=DynamicTiling&value=True");
                // A '+' in the form value is a space, so the new name is 'Parcels map'.
                Assert.Contains("RenameMapResource(\"Towns\", \"Parcels map\")", visit.Callback("MapServicesPropertiesPanel", "EventArg=propertyChange&id=Name&value=Parcels+map"));
                string layers = visit.Callback("SelectedMapServicesTree", "EventArg=expanded&Value=true&nodeID=" + SiteHost.NodeId(added, "Towns"));
                Assert.Contains("g_isSubLayerSelected = true", visit.Select("Parcels", layers));
                // The layer format JSON is percent-encoded to survive the form; its __amp__ comes
                // back as an ampersand, written as &amp; in the saved LayerDefinitions attribute.
                Assert.Contains("FinishWizardAfterLayerFormatSave", visit.Click("btnSaveLayerFormatBeforeFinish",
                    "layerFormatAsJSON=" + Uri.EscapeDataString("{\"title\":\"Parcel\",\"contents\":\"Owner {OWNER} __amp__ area\"}")));
                string saved = visit.Save("properties");
                Assert.Contains("Name=\"Parcels map\"", saved);
                Assert.Contains("DisplaySettings=\"Dpi=96;Visible=False;Transparency=40;ImageFormat=JPG;TransparentBackground=False;EnableDynamicTiling=True\"", saved);
                Assert.Contains("LayerDefinitions=\"[{&quot;title&quot;:&quot;Parcel&quot;,&quot;contents&quot;:&quot;Owner {OWNER} &amp; area&quot;", saved);
            }
        }

        [Fact]
        public void ARenamedPrimaryServiceKeepsLaterChanges()
        {
            using (Visit visit = new Visit(site))
            {
                // The service is set as primary before it is renamed, so the rename must carry
                // over to PrimaryMapResource.
                visit.Click("btnSetPrimaryMapResource", "primarymapresource=World");
                visit.Select("World");
                visit.Callback("MapServicesPropertiesPanel", "EventArg=propertyChange&id=Name&value=Globe");
                visit.Callback("MapServicesPropertiesPanel", "EventArg=propertyChange&id=Transparency&value=40");
                string saved = visit.Save("renamed");
                Assert.Contains("PrimaryMapResource=\"Globe\"", saved);
                // The later Transparency change lands on the renamed resource, in either attribute
                // order.
                Assert.Matches("Transparency=40[^>]*Name=\"Globe\"|Name=\"Globe\"[^>]*Transparency=40", saved);
            }
        }

        [Fact]
        public void SetsClearsAndResetsExtentsOnThePreviewMap()
        {
            using (Visit visit = new Visit(site))
            {
                Assert.Contains("<img id=\"Map2_image\" alt=\"\" src=\"data:image/png;base64,", visit.Page);
                // An initial extent of 10,20 to 60,70 is saved as Extent="10,20,60,70".
                string set = visit.Click("btnSetMapCustomExtent", "minXString=10&minYString=20&maxXString=60&maxYString=70&extentType=initial");
                Assert.Contains("OnSetMapExtentSuccess();", set);
                // A full extent with a maxY of x is posted without checking its answer; the save
                // below still holds the initial extent and no Configuration attribute.
                visit.Click("btnSetMapCustomExtent", "minXString=0&minYString=0&maxXString=100&maxYString=x&extentType=full");
                Assert.Contains("DisplayPreviewMap();", visit.Click("btnDisplayPreviewMap", "extentType=initial"));
                string saved = visit.Save("extents");
                Assert.Contains("Extent=\"10,20,60,70\"", saved);
                Assert.DoesNotContain("Configuration=", saved);
                visit.Click("btnClearMapExtent");
                visit.Click("btnClearMapFullExtent");
                // With both extents cleared, no Extent attribute is written.
                Assert.DoesNotContain("Extent=", visit.Save("cleared"));
                // With no custom extent, setting World as primary brings no coordinate system
                // warning; after an extent is set again, the same call does.
                Assert.DoesNotContain("ShowCoOrdinateSystemChangedWarningMessage", visit.Click("btnSetPrimaryMapResource", "primarymapresource=World"));
                Assert.Contains("mapImage.src='data:image/png", visit.Click("btnResetMapExtent"));
                visit.Click("btnSetMapCustomExtent", "minXString=10&minYString=20&maxXString=60&maxYString=70&extentType=initial");
                Assert.Contains("ShowCoOrdinateSystemChangedWarningMessage();", visit.Click("btnSetPrimaryMapResource", "primarymapresource=World"));
            }
        }
    }
}
