/*
 * Checks how the sample config in config.xml is read and used. Each test starts from that text,
 * sometimes with one piece cut or broken by a string replace, and parses it through AppConfig. It
 * then checks the error raised, the values a cookie gives for the config's fields, or the
 * validator's verdict on given values. Field reparses the sample on every call, so the tests share
 * no parsed state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jaltedex.Communication;
using Jaltedex.CTDS.Configuration;
using Jaltedex.CTDS.Exceptions;
using Jaltedex.CTDS.Forms.Transmit;
using Xunit;

namespace Jaltedex.CTDS.Tests
{
    public class ConfigurationTests
    {
        private static readonly string Sample = File.ReadAllText("config.xml");

        /// <summary>
        /// Single throws if the sample has no field with this id, or more than one.
        /// </summary>
        private static PanelMemberField Field(string id) => AppConfig.FromXml(Sample).PanelMember.Single(x => x.Id == id);

        [Fact]
        public void AConfigWithoutARequiredFieldOrWithABadPatternIsRefused()
        {
            // Cutting the SAVE element makes parsing throw, and the message key and its argument
            // name the missing field.
            var missing = Assert.Throws<CTDSException>(() => AppConfig.FromXml(Sample.Replace("<SAVE>false</SAVE>", string.Empty)));
            Assert.Equal("requiredfield", missing.MessageKey(new ApplicationTexts(new string[0])));
            Assert.Equal(new object[] {"Save"}, missing.MessageArgs);
            // The unclosed bracket makes an invalid regular expression, and the first message
            // argument names the field that held it.
            var pattern = Assert.Throws<CTDSException>(() => AppConfig.FromXml(Sample.Replace("^[0-9]{1,2}$", "[0-9")));
            Assert.Equal("invalidpattern", pattern.MessageKey(new ApplicationTexts(new string[0])));
            Assert.Equal("household", pattern.MessageArgs[0]);
            var path = Path.GetTempFileName();
            File.WriteAllText(path, Sample.Replace("<VERSION>1</VERSION>", string.Empty));
            // Read from a file, a config without VERSION gives null instead of an exception.
            Assert.Null(ConfigModel<AppConfig>.FromXmlFile(path));
        }

        public class Note : ConfigModel<Note>
        {
            public string Text { get; set; }
            private string Draft { get; set; }
        }

        [Fact]
        public void ASettingsClassWithAPrivatePropertyIsRead()
        {
            Assert.Equal("sent", Note.FromXml("<Note><Text>sent</Text></Note>").Text);
        }

        [Fact]
        public void TheCookieGivesOnlyValuesOfTheFieldsType()
        {
            var cookie = new Cookie
            {
                PanelMember = new List<Configuration.PanelMemberItem>
                {
                    new Configuration.PanelMemberItem {Id = "household", Value = "3"},
                    new Configuration.PanelMemberItem {Id = "birthdate", Value = new DateTime(1970, 5, 4)},
                    new Configuration.PanelMemberItem {Id = "member", Value = new DateTime(1970, 5, 4)}
                }
            };
            Assert.Equal("3", cookie.GetItemValueFor(Field("household")));
            Assert.Equal(new DateTime(1970, 5, 4), cookie.GetItemValueFor(Field("birthdate")));
            // member is a text field, so a stored DateTime gives null, not the date.
            Assert.Null(cookie.GetItemValueFor(Field("member")));
        }

        [Fact]
        public void TheValidatorChecksThePatternOfEachTextTypeAndPassesDates()
        {
            var validator = new PanelMemberValidator {AppConfig = AppConfig.FromXml(Sample)};
            Assert.True(validator.IsValid(Field("pin"), "1234"));
            Assert.False(validator.IsValid(Field("pin"), "12a4"));
            Assert.True(validator.IsValid(Field("household"), "12"));
            Assert.False(validator.IsValid(Field("household"), string.Empty));
            Assert.False(validator.IsValid(Field("member"), "AB12345"));
            Assert.True(validator.IsValid(Field("birthdate"), DateTime.Today));
        }
    }
}
