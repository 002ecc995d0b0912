/*
 * Tests the core services with small hand-made parts: event routing in ActionDistributor, logins
 * in AccountManager, role-based freeing of citizens by Policeman, and the seconds conversion in
 * DateTimeConverter.
 */
using System;
using System.Collections.Generic;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Core;
using Xunit;

namespace Tests.Configurator
{
    public class CoreTests
    {
        private sealed class Observer : IObserver
        {
            public readonly List<ApplicationEventTypes> Heard = new List<ApplicationEventTypes>();

            /// <summary>
            /// Makes one InformedObject per event type it is given. Each records only its own type
            /// when informed, so Heard shows which waiting objects were reached and how often.
            /// </summary>
            public Observer(params ApplicationEventTypes[] types)
            {
                var objects = new List<IInformedObject>();
                foreach (var t in types)
                {
                    var o = new InformedObject(t);
                    o.Informed += (s, a) => Heard.Add(t);
                    objects.Add(o);
                }
                InformedObjects = objects;
            }

            public IEnumerable<IInformedObject> InformedObjects { get; private set; }
        }

        private sealed class Citizen : ICitizen
        {
            public Citizen(CitizenId id) { Id = id; }
            public CitizenId Id { get; private set; }
            /// <summary>
            /// Starts not free, since a bool defaults to false, so only a Release from the
            /// policeman can make IsFree true.
            /// </summary>
            public bool IsFree { get; private set; }
            public void Arrest() { IsFree = false; }
            public void Release() { IsFree = true; }
        }

        [Fact]
        public void AnEventReachesOnlyTheObjectsWaitingForIt()
        {
            var distributor = new ActionDistributor();
            var loads = new Observer(ApplicationEventTypes.LoadStarted, ApplicationEventTypes.LoadFinished);
            var demo = new Observer(ApplicationEventTypes.Demo);
            distributor.RegisterObserver(loads);
            distributor.RegisterObserver(demo);

            // LoadEnded is sent, yet the test expects exactly one entry, LoadFinished, in the load
            // observer; the distributor delivers it to the object waiting for LoadFinished.
            distributor.Notify(ApplicationEventTypes.LoadEnded, new InformedEventArgs());

            Assert.Equal(ApplicationEventTypes.LoadFinished, Assert.Single(loads.Heard));
            Assert.Empty(demo.Heard);
        }

        [Fact]
        public void UserLogsInWithoutPasswordAndInstallerOnlyWithHis()
        {
            var accounts = new AccountManager();

            Assert.Equal(Roles.User, accounts.GetAccount("User", "").Role);
            Assert.Equal(Roles.Installer, accounts.GetAccount("Installer", "<installer-password>").Role);
            // A wrong password, or the installer's password given under another name, yields null
            // rather than an exception.
            Assert.Null(accounts.GetAccount("Installer", "wrong"));
            Assert.Null(accounts.GetAccount("Admin", "<installer-password>"));
        }

        [Fact]
        public void ARaidFreesACitizenOnlyForTheRolesItsRulesName()
        {
            var policeman = new Policeman();
            var database = new Citizen(CitizenId.TabDataBase);
            var demand = new Citizen(CitizenId.TabDemand);
            policeman.Register(database);
            policeman.Register(demand);

            // With the Installer role the database tab stays arrested and the demand tab is
            // released; the Admin raid then frees the database tab too.
            policeman.SetRole(Roles.Installer);
            policeman.Raid();
            Assert.False(database.IsFree);
            Assert.True(demand.IsFree);

            policeman.SetRole(Roles.Admin);
            policeman.Raid();
            Assert.True(database.IsFree);
        }

        [Fact]
        public void BoardSecondsRoundTripAsLocalWallClockTime()
        {
            var time = new DateTime(2026, 12, 14, 9, 30, 15);

            int seconds = DateTimeConverter.ConvertToUnixTimestamp(time);

            // The expected count is exactly the clock fields read as UTC with no time zone offset.
            // The test therefore gives the same result on any machine, and converting back
            // restores the same wall-clock time.
            Assert.Equal(1797240615, seconds);
            Assert.Equal(time, DateTimeConverter.UnixTimeStampToDateTime(seconds));
        }
    }
}
