/*
 * Checks, without a server, the portal's application, customer and invoice models and the AtHome
 * message formatting. Each fact builds its objects in memory and asserts what their members
 * return. The first fact takes one ApplicationData through ping history, contract end and version
 * history in turn, so each assertion depends on the calls made before it.
 */
using System;
using Garsaza.AtHome.Infrastructure;
using Garsaza.Common.Setup;
using Garsaza.CustomerPortal.Storage.EF.Model;
using Xunit;

namespace LibAtHome.Tests
{
    /// <summary>
    /// The rules of the customer portal's model and of the AtHome messages (no server).
    /// </summary>
    public class PortailTests
    {
        [Fact]
        public void ApplicationDataKeepsItsPingItsVersionsAndItsContract()
        {
            var app = new ApplicationData { Name = "AtHome" };
            // A fresh application already returns a ping history, not null, and its state is
            // PingState.None.
            Assert.Equal(PingState.None, app.GetPingHistory().PingState);
            app.SetPingHistory(PingState.Up, new DateTime(2026, 3, 5, 14, 30, 0), "ok");
            Assert.Equal("ok", app.GetPingHistory().Message);
            // The expected text is the date as day/month/year, the time to the minute, then the
            // state: 5 March 2026 14:30 gives "05/03/2026 14:30 le site est Up".
            Assert.Equal("05/03/2026 14:30 le site est Up", app.GetPingHistory().ToString());

            Assert.True(app.IsActive);
            // A contract still counts as active on its last day; only an end date before today
            // makes IsActive false.
            app.DateEndContract = DateTime.Today;
            Assert.True(app.IsActive);
            app.DateEndContract = DateTime.Today.AddDays(-1);
            Assert.False(app.IsActive);

            Assert.Equal("0.0.0", app.GetCurrentVersion().ApplicationVersion);
            app.AddVersionToHistory(new HistoricVersionOfApplication { ApplicationVersion = "1.0.0", Date = new DateTime(2026, 1, 1) });
            app.AddVersionToHistory(new HistoricVersionOfApplication { ApplicationVersion = "1.1.0", Date = new DateTime(2026, 2, 1) });
            // A third add of 1.0.0, with a later date, still leaves two entries, and 1.1.0 stays
            // current, so a repeated version string neither adds an entry nor becomes current.
            app.AddVersionToHistory(new HistoricVersionOfApplication { ApplicationVersion = "1.0.0", Date = new DateTime(2026, 3, 1) });
            Assert.Equal(2, app.GetHistory().Length);
            Assert.Equal("1.1.0", app.GetCurrentVersion().ApplicationVersion);
        }

        [Fact]
        public void CustomerDataAndFactureDataRules()
        {
            var client = new CustomerData { Name = "Clinique", UniqueCode = "C01" };
            Assert.Equal("C01 - Clinique", client.DisplayName);
            client.Applications.Add(new ApplicationData { Name = "Agenda", DateEndContract = new DateTime(2027, 1, 1) });
            // An end date on an application named Agenda leaves EndDateOfMainApplication null; the
            // date appears only once an application named D3i+ is added.
            Assert.Null(client.EndDateOfMainApplication);
            client.Applications.Add(new ApplicationData { Name = "D3i+", DateEndContract = new DateTime(2027, 6, 30) });
            Assert.Equal(new DateTime(2027, 6, 30), client.EndDateOfMainApplication);

            var facture = new FactureData();
            Assert.Equal(0, facture.GetNbJourHAD());
            facture.Lignes.Add(new LigneFactureData { Metier = "HAD", NombreJour = 12 });
            facture.Lignes.Add(new LigneFactureData { Metier = "SSIAD", NombreJour = 30 });
            Assert.Equal(12, facture.GetNbJourHAD());
            Assert.Equal(30, facture.GetNbJourSSIAD());
        }

        [Fact]
        public void MessageTexts()
        {
            // In {0:#jour;jours} the argument picks the singular for 1 and the plural for 3.
            Assert.Equal("1 jour restant", new Message(MessageType.Information, "{0} {0:#jour;jours} restant", 1).Content);
            Assert.Equal("3 jours restant", new Message(MessageType.Information, "{0} {0:#jour;jours} restant", 3).Content);
            // With no argument the content keeps its placeholder as given, and ToString puts the
            // message type and " - " before it.
            Assert.Equal("Error - {0} tel quel", new Message(MessageType.Error, "{0} tel quel").ToString());
        }
    }
}
