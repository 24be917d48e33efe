using System;
using System.Collections.Generic;

namespace PelviVio
{
    /// <summary>
    /// The variables a device can show, their names and the sets of them the main window offers.
    /// </summary>
    public class DEV_VARS
    {
        public enum VAR_ID
        {
            EXTENDED_VIEW,
            BASE_ADR,
            BASE_BAUDRATE,
            BASE_SERIAL_NUMBER,
            BASE_FIRMWARE_VERSION,
            TEMPERATURE,
            DEVICE_STATUS,
            SENS_GAS,
            SENS_CONCENTRATION,
            SENS_UNITS,
            SENS_D,
            SENS_DI,
            SENS_WORK,
            SENS_REF,
            SENS_MAGN_CALIB_CONC,
            LIMIT1,
            LIMIT2,
            CALIB_ZERO,
            CALIB_MED,
            CALIB_MAX,
            SET_FACTORY,
            BLOCK_SERVICE,
        }

        public enum VAR_SET
        {
            SHORT,
            USER,
        }

        /// <summary>
        /// One row per variable, Russian name first. Entry 0 is the extended view switch, which the
        /// main view always carries, so the variables dialog does not offer it.
        /// </summary>
        private static readonly VAR_NAME[] allVars = {
            new VAR_NAME(VAR_ID.EXTENDED_VIEW, "Расширенный вид", "Extended view"),
            new VAR_NAME(VAR_ID.BASE_ADR, "Адрес", "Address"),
            new VAR_NAME(VAR_ID.BASE_BAUDRATE, "Скорость", "Baudrate"),
            new VAR_NAME(VAR_ID.BASE_SERIAL_NUMBER, "Серийный номер", "Serial number"),
            new VAR_NAME(VAR_ID.BASE_FIRMWARE_VERSION, "Версия ПО", "Firmware version"),
            new VAR_NAME(VAR_ID.TEMPERATURE, "Температура", "Temperature"),
            new VAR_NAME(VAR_ID.DEVICE_STATUS, "Состояние", "Status"),
            new VAR_NAME(VAR_ID.SENS_GAS, "Газ", "Gas"),
            new VAR_NAME(VAR_ID.SENS_CONCENTRATION, "Концентрация", "Concentration"),
            new VAR_NAME(VAR_ID.SENS_UNITS, "Единицы", "Units"),
            new VAR_NAME(VAR_ID.SENS_D, "D", "D"),
            new VAR_NAME(VAR_ID.SENS_DI, "Di", "Di"),
            new VAR_NAME(VAR_ID.SENS_WORK, "W (рабочий)", "W (work)"),
            new VAR_NAME(VAR_ID.SENS_REF, "R (опорный)", "R (reference)"),
            new VAR_NAME(VAR_ID.SENS_MAGN_CALIB_CONC, "Конц. магн. калибровки", "Magn. calib. conc."),
            new VAR_NAME(VAR_ID.LIMIT1, "Порог 1", "Threshold 1"),
            new VAR_NAME(VAR_ID.LIMIT2, "Порог 2", "Threshold 2"),
            new VAR_NAME(VAR_ID.CALIB_ZERO, "Калибровка нуля", "Zero calib"),
            new VAR_NAME(VAR_ID.CALIB_MED, "Доп. калибровка", "Medium calib"),
            new VAR_NAME(VAR_ID.CALIB_MAX, "Осн. калибровка", "Maximum calib"),
            new VAR_NAME(VAR_ID.SET_FACTORY, "Заводские установки", "Factory settings"),
            new VAR_NAME(VAR_ID.BLOCK_SERVICE, "Блокировка", "Block service"),
        };

        private struct VAR_NAME
        {
            public readonly VAR_ID id;
            private readonly string ru;
            private readonly string en;
            public VAR_NAME(VAR_ID id, string ru, string en) { this.id = id; this.ru = ru; this.en = en; }
            public string GetStr(txt.Language lang) { return (lang == txt.Language.RU) ? ru : en; }
        }

        /// <summary>
        /// A variable as the variables dialog lists it; two with the same Id are equal.
        /// </summary>
        public struct VAR
        {
            public VAR(VAR_ID id) { Id = id; }
            public VAR_ID Id { get; }
            public string GetName(txt.Language lang) { return DEV_VARS.GetName(Id, lang); }
        }

        public static string GetName(VAR_ID id, txt.Language lang)
        {
            return Array.Find(allVars, x => x.id == id).GetStr(lang);
        }

        /// <summary>
        /// A new list on every call, so that a caller may clear or extend it.
        /// </summary>
        public static List<VAR_ID> GetVarset(VAR_SET varset)
        {
            List<VAR_ID> vars = new List<VAR_ID>();
            if (varset == VAR_SET.SHORT)
            {
                vars.Add(VAR_ID.BASE_ADR);
                vars.Add(VAR_ID.DEVICE_STATUS);
                vars.Add(VAR_ID.SENS_GAS);
                vars.Add(VAR_ID.SENS_CONCENTRATION);
            }
            return vars;
        }

        public static int GetNumAllVars()
        {
            return allVars.Length;
        }

        public static string GetNameFromAllVars(int ind, txt.Language lang)
        {
            return allVars[ind].GetStr(lang);
        }

        /// <summary>
        /// Throws when no variable has this name.
        /// </summary>
        public static VAR GetVar(string name, txt.Language lang)
        {
            return new VAR(allVars[Array.FindIndex(allVars, x => x.GetStr(lang) == name)].id);
        }

        /// <summary>
        /// Every variable but entry 0, in table order, as a new list.
        /// </summary>
        public static List<VAR> GetAllVars()
        {
            List<VAR> vars = new List<VAR>();
            for (int i = 1; i < allVars.Length; i++)
            {
                vars.Add(new VAR(allVars[i].id));
            }
            return vars;
        }

        /// <summary>
        /// A variable already in the list is not added twice.
        /// </summary>
        public static void Add(VAR_ID id, ref List<VAR> vars)
        {
            if (!vars.Contains(new VAR(id)))
            {
                vars.Add(new VAR(id));
            }
        }
    }
}
