/*
 * Supplies the program's interface text in Russian and English. A fixed table pairs each text
 * identifier with its two translations. Callers pass an identifier, and either an explicit
 * language or the shared ProgLang setting, to GetStr. GetStr scans the table for the first entry
 * with that identifier and returns the text for the requested language. The table holds only fixed
 * text, so the only state that changes at run time is ProgLang.
 */
using System;

namespace PelviVio
{
    public static class txt
    {
        /// <summary>
        /// Lookup table built once when the class is first used. Each entry passes the Russian text
        /// before the English text, matching the LANG_STR constructor's parameter order. Entries
        /// are found by their STR_ID, not by array position, so the table does not have to follow
        /// the enum's order. For example, MENU_GRAPH_SAVE comes before MENU_GRAPH_CLEAR here, while
        /// the enum declares CLEAR first. If two entries share an id, GetStr returns the first one.
        /// </summary>
        private static readonly LANG_STR[] langStr = {
      new LANG_STR(STR_ID.NONE , "-", "-"),

      new LANG_STR(STR_ID.MENU_FILE , "Файл", "File"),
      new LANG_STR(STR_ID.MENU_LOG , "Запись в файл", "Log"),
      new LANG_STR(STR_ID.MENU_EXIT , "Выход", "Exit"),

      new LANG_STR(STR_ID.MENU_CONNECTION , "Подключение", "Connection"),
      new LANG_STR(STR_ID.MENU_CONNECT , "Подключить", "Connect"),
      new LANG_STR(STR_ID.MENU_DISCONNECT , "Отключить", "Disconnect"),

      new LANG_STR(STR_ID.MENU_CONFIGURATION , "Конфигурация", "Configuration"),
      new LANG_STR(STR_ID.MENU_SETTING , "Настройки", "Setting"),
      new LANG_STR(STR_ID.MENU_LANGUAGE , "Язык", "Language"),
      new LANG_STR(STR_ID.MENU_RUSSIAN , "Русский", "Russian"),
      new LANG_STR(STR_ID.MENU_ENGLISH , "Английский", "English"),
      new LANG_STR(STR_ID.MENU_VARIABLES , "Переменные", "Variables"),
      new LANG_STR(STR_ID.MENU_VAR_SET_SHORT , "Кратко", "Short"),
      new LANG_STR(STR_ID.MENU_VAR_SET_USER , "Пользовательский", "User"),
      new LANG_STR(STR_ID.MENU_VAR_SET_CALIB , "Калибровка", "Calib"),
      new LANG_STR(STR_ID.MENU_VAR_SET_DUTY , "Дежурный", "Duty"),
      new LANG_STR(STR_ID.MENU_GRAPH , "График", "Graph"),
      new LANG_STR(STR_ID.MENU_GRAPH_SAVE , "Сохранить", "Save"),
      new LANG_STR(STR_ID.MENU_GRAPH_SHOW , "Показать", "Show"),
      new LANG_STR(STR_ID.MENU_GRAPH_HIDE , "Скрыть", "Hide"),
      new LANG_STR(STR_ID.MENU_GRAPH_CLEAR , "Очистить", "Clear"),

      new LANG_STR(STR_ID.MENU_HELP , "Помощь", "Help"),
      new LANG_STR(STR_ID.MENU_VIEW_HELP , "Показать справку", "View help"),
      new LANG_STR(STR_ID.MENU_ABOUT , "О программе", "About"), 
      new LANG_STR(STR_ID.MENU_LOCK , "Блокировка", "Lock"),
      

      new LANG_STR(STR_ID.OK , "OK", "OK"),

      new LANG_STR(STR_ID.CANCEL , "Отмена", "Cancel"),
      new LANG_STR(STR_ID.ADD , "Добавить", "Add"),
      new LANG_STR(STR_ID.FIND , "Поиск", "Find"),
      new LANG_STR(STR_ID.STOP , "Стоп", "Stop"),
      new LANG_STR(STR_ID.ON , "Вкл", "On"),
      new LANG_STR(STR_ID.OFF , "Выкл", "Off"),
      new LANG_STR(STR_ID.AUTO , "Авто", "Auto"),
      new LANG_STR(STR_ID.SENSOR , "Датчик", "Sensor"),

      new LANG_STR(STR_ID.FORM_VARS_NAME , "Переменные", "Variables"),
      new LANG_STR(STR_ID.ALL_VARS , "Все переменные", "All variables"),
      new LANG_STR(STR_ID.SELECTED_VARS , "Выбранные переменные", "Selected variables"),

      new LANG_STR(STR_ID.ENTER_VALUE , "Введите значение", "Enter value"),
      new LANG_STR(STR_ID.ENTER_VALUE_CONC , "Введите значение концентрации", "Enter concentration value"),
      new LANG_STR(STR_ID.ENTER_VALUE_CURRENT , "Введите значение тока, мА", "Enter current value, mA"),
      new LANG_STR(STR_ID.ENTER_VALUE_T , "Введите значение T", "Enter T value"),
      new LANG_STR(STR_ID.ENTER_VALUE_K , "Введите значение K", "Enter K value"),
      new LANG_STR(STR_ID.ENTER_ADDRESS , "Введите адрес", "Enter address"),
      new LANG_STR(STR_ID.RESET_DEVICE , "Перезагрузить прибор?", "Restart device?"),
      new LANG_STR(STR_ID.SET_FACTORY , "Установить заводские установки?", "Set factory?"),
      new LANG_STR(STR_ID.SAVE_FACTORY , "Сохранить заводские установки?", "Save factory?"),
      new LANG_STR(STR_ID.RESET_COMM_STATS , "Сбросить статистику связи?", "Reset communications statistic?"),
      new LANG_STR(STR_ID.RESET_BLOCK_SERVICE , "Снять блокировку?", "Reset block service?"),
      new LANG_STR(STR_ID.SET_BLOCK_SERVICE, "Установить блокировку?", "Set block service?"),
      new LANG_STR(STR_ID.RESET_CALIB , "Сбросить калибровку?", "Reset calibration?"),
      new LANG_STR(STR_ID.RESET , "Сбросить", "Reset"),
      new LANG_STR(STR_ID.ERROR , "Ошибка", "Error"),
      new LANG_STR(STR_ID.SET , "Установить", "Set"),
      new LANG_STR(STR_ID.SET_ZERO , "Установить ноль?", "Set zero?"),

      new LANG_STR(STR_ID.CALIB , "Калибровка", "Calib"),
      new LANG_STR(STR_ID.CALIB_MAX , "Основная калибровка", "Main calib"),
      new LANG_STR(STR_ID.CALIB_MED , "Дополнительная калибровка", "Add calib"),
      new LANG_STR(STR_ID.STATUS , "Состояние", "Status"),
      new LANG_STR(STR_ID.COM_PORT , "COM-порт", "COM Port"),
      new LANG_STR(STR_ID.PORT , "Порт", "Port"),
      new LANG_STR(STR_ID.BAUDRATE , "Скорость", "Baudrate"),
      new LANG_STR(STR_ID.PARITY , "Четность", "Parity"),
      new LANG_STR(STR_ID.STOP_BITS , "Стоп биты", "Stop bits"),
      new LANG_STR(STR_ID.INTERVAL , "Интервал", "Interval"),
      new LANG_STR(STR_ID.CONNECT , "Подключить", "Connect"),
      new LANG_STR(STR_ID.CONNECTED , "Подключено", "Connected"),
      new LANG_STR(STR_ID.DISCONNECT , "Отключить", "Disconnect"),
      new LANG_STR(STR_ID.DISCONNECTED , "Отключено", "Disconnected"),
      new LANG_STR(STR_ID.SEC , "сек", "sec"),
      new LANG_STR(STR_ID.HIGH , "Повышение", "High"),
      new LANG_STR(STR_ID.LOW , "Понижение", "Low"),
      new LANG_STR(STR_ID.LATCHED , "с фиксацией", "latched"),
      new LANG_STR(STR_ID.UNLATCHED , "без фиксации", "unlatched"),
      new LANG_STR(STR_ID.RELAY_OPEN , "разомкнуты", "open"),
      new LANG_STR(STR_ID.RELAY_CLOSED , "замкнуты", "closed"),
      new LANG_STR(STR_ID.BLOCK_SERVICE_TRUE, "Заблокировано", "Blocked"),
      new LANG_STR(STR_ID.BLOCK_SERVICE_FALSE , "Блокировка снята", "Unblocked"),


      new LANG_STR(STR_ID.COUNTRY_US , "США", "US"),
      new LANG_STR(STR_ID.COUNTRY_RUS , "Россия", "Russia"),


      new LANG_STR(STR_ID.UNITS_NONE , "Не определено", "Not valid"),
      new LANG_STR(STR_ID.UNITS_VOL , "об%", "VOL"),
      new LANG_STR(STR_ID.UNITS_LEL , "НКПP", "LEL"),
      new LANG_STR(STR_ID.UNITS_PPM , "млн-1", "ppm"),
      new LANG_STR(STR_ID.UNITS_MG_M3 , "мг/м3", "mg/m3"),
      new LANG_STR(STR_ID.UNITS_PDC , "ПДК", "per. exp. limit"),
      new LANG_STR(STR_ID.UNITS_LEL_M , "НКПР*м", "LEL*m"),

      new LANG_STR(STR_ID.DEV_TYPE , "Тип прибора", "Device type"),
      new LANG_STR(STR_ID.DEV_TYPE_BELMEVAN_R1 , "ГСО-Р1", "BELMEVAN-R1"),
      new LANG_STR(STR_ID.DEV_TYPE_UNKNOWN , "Неизвестный", "Unknown"),
      new LANG_STR(STR_ID.DEV_TYPE_NONE , "Нет сенсора", "No sensor"),

      new LANG_STR(STR_ID.STATUS_NORM , "Норма", "Norm"),
      new LANG_STR(STR_ID.STATUS_CONNECT_ERROR , "Ошибка подключения", "Connection error"),
      new LANG_STR(STR_ID.STATUS_NO_CALIB , "Нет калибровки", "No calib"),
      new LANG_STR(STR_ID.STATUS_HI_VALUE , "Высокое значение", "Hight value"),
      new LANG_STR(STR_ID.STATUS_LO_VALUE , "Низкое значение", "Low value"),
      new LANG_STR(STR_ID.STATUS_MAG_MENU , "Магн. меню", "Magn. menu"),
      new LANG_STR(STR_ID.STATUS_LEVEL1 , "Порог1", "Level1"),
      new LANG_STR(STR_ID.STATUS_LEVEL2 , "Порог2", "Level2"),
      new LANG_STR(STR_ID.STATUS_LEVEL3 , "Порог3", "Level3"),
      new LANG_STR(STR_ID.STATUS_HI_TEMPERATURE , "Высок. Т", "Hight T"),


      new LANG_STR(STR_ID.BAD_VALUE , "Неверное значение.", "Bad value."),
      new LANG_STR(STR_ID.ERROR_SAVE_PICTURE , "Не удалось сохранить изображение", "Image save failed"),
      new LANG_STR(STR_ID.VAR_SET_MAIN , "Основное", "Main"),
      new LANG_STR(STR_ID.VAR_SET_PARAMS , "Параметры", "Params"),
      new LANG_STR(STR_ID.VAR_SET_CALIB , "Калибровка", "Calibration"),
      new LANG_STR(STR_ID.VAR_SET_TERMO , "Термокомпенсация", "Termocompensation"),
      new LANG_STR(STR_ID.VAR_SET_RELAYS , "Реле", "Relays"),
      new LANG_STR(STR_ID.VAR_SET_ARCHIVE , "Архив", "Archive"),
      new LANG_STR(STR_ID.PERFORM , "Выполнить", "Perform"),

      new LANG_STR(STR_ID.OPEN_FILE , "Открыть файл", "Open file"),
      new LANG_STR(STR_ID.FILE_NAME , "Имя файла", "File name"),
      new LANG_STR(STR_ID.FILE_NOT_EXIST , "Файл не существует", "File doesn't exist"),

      new LANG_STR(STR_ID.TEST , "Тест", "Test"),
      new LANG_STR(STR_ID.DELAY , "Задержка", "Delay"),
      new LANG_STR(STR_ID.DIRECTION, "Направление", "Direction"),
      new LANG_STR(STR_ID.FIXATION , "Фиксация", "Fixation"),
      new LANG_STR(STR_ID.MODE , "Режим", "Mode"),
      new LANG_STR(STR_ID.TYPE , "Тип", "Type"),
      new LANG_STR(STR_ID.FAULT , "Неиспр.", "Fault"),
      new LANG_STR(STR_ID.OTHER , "Другой", "Other"),
      new LANG_STR(STR_ID.OFFSET , "Смещение", "Offset")
 };

        /// <summary>
        /// Keys for the text table. The numeric values follow declaration order from zero, but
        /// nothing here relies on them except through equality with the ids stored in langStr.
        /// Adding a member needs a matching LANG_STR entry, or GetStr returns null for it.
        /// </summary>
        public enum STR_ID
        {
            /// <summary>
            /// NONE is value 0, which is also the Id of a default LANG_STR, so it matches the first
            /// table entry, the dash placeholder.
            /// </summary>
            NONE,

            //MAINMENU
            MENU_FILE,
            MENU_LOG,
            MENU_EXIT,

            MENU_CONNECTION,
            MENU_CONNECT,
            MENU_DISCONNECT,

            MENU_CONFIGURATION,
            MENU_SETTING,
            MENU_LANGUAGE,
            MENU_RUSSIAN,
            MENU_ENGLISH,

            MENU_VARIABLES,
            MENU_VAR_SET_SHORT,
            MENU_VAR_SET_USER,
            MENU_VAR_SET_CALIB,
            MENU_VAR_SET_DUTY,

            /// <summary>
            /// The declaration order here differs from the table order; the two may differ because
            /// lookup compares ids.
            /// </summary>
            MENU_GRAPH,
            MENU_GRAPH_SAVE,
            MENU_GRAPH_CLEAR,
            MENU_GRAPH_SHOW,
            MENU_GRAPH_HIDE,

            MENU_HELP,
            MENU_VIEW_HELP,
            MENU_ABOUT,

            MENU_LOCK,

            //BUTTON
            OK,
            CANCEL,
            ADD,
            FIND,
            STOP,
            ON,
            OFF,
            AUTO,
            SENSOR,

            //Form variable
            FORM_VARS_NAME,
            ALL_VARS,
            SELECTED_VARS,

            //Form calibratiom
            ENTER_VALUE,
            ENTER_VALUE_CONC,
            ENTER_VALUE_CURRENT,
            ENTER_VALUE_T,
            ENTER_VALUE_K,
            ENTER_ADDRESS,
            RESET_DEVICE,
            SET_FACTORY,
            SAVE_FACTORY,
            RESET_COMM_STATS,
            RESET_BLOCK_SERVICE,
            SET_BLOCK_SERVICE,
            RESET_CALIB,
            RESET,
            ERROR,
            SET,
            SET_ZERO,
            CALIB,
            CALIB_MAX,
            CALIB_MED,

            //Main form
            STATUS,
            COM_PORT,
            PORT,
            BAUDRATE,
            PARITY,
            STOP_BITS,
            INTERVAL,
            CONNECT,
            CONNECTED,
            DISCONNECT,
            DISCONNECTED,
            SEC,
            HIGH,
            LOW,
            LATCHED,
            UNLATCHED,
            RELAY_OPEN,
            RELAY_CLOSED,
            BLOCK_SERVICE_TRUE,
            BLOCK_SERVICE_FALSE,

            //COUNTRY
            COUNTRY_US,
            COUNTRY_RUS,

            //UNITS
            UNITS_NONE,
            UNITS_VOL,
            UNITS_LEL,
            UNITS_PPM,
            UNITS_MG_M3,
            UNITS_PDC,
            UNITS_LEL_M,

            //DEVICE
            DEV_TYPE,
            DEV_TYPE_BELMEVAN_R1,
            DEV_TYPE_UNKNOWN,
            DEV_TYPE_NONE,

            STATUS_NORM,
            STATUS_CONNECT_ERROR,
            STATUS_NO_CALIB,
            STATUS_HI_VALUE,
            STATUS_LO_VALUE,
            STATUS_MAG_MENU,
            STATUS_LEVEL1,
            STATUS_LEVEL2,
            STATUS_LEVEL3,
            STATUS_HI_TEMPERATURE,

            BAD_VALUE,
            ERROR_SAVE_PICTURE,
            VAR_SET_MAIN,
            VAR_SET_PARAMS,
            VAR_SET_CALIB,
            VAR_SET_TERMO,
            VAR_SET_RELAYS,
            VAR_SET_ARCHIVE,
            PERFORM,

            //dialog
            OPEN_FILE,
            FILE_NAME,
            FILE_NOT_EXIST,

            TEST,
            DELAY,
            DIRECTION,
            FIXATION,
            MODE,
            TYPE,
            FAULT,
            OTHER,
            OFFSET

        };

        /// <summary>
        /// Selects which of the two stored strings LANG_STR.GetStr returns.
        /// </summary>
        public enum Language
        {
            /// <summary>
            /// EN is declared first, so it has value 0 and is the default for any unset Language
            /// field or property.
            /// </summary>
            EN, RU
        }

        /// <summary>
        /// Language used by the single-argument GetStr overload. Until something assigns it, it
        /// holds the enum default, EN, so English text is returned. Changing it affects only later
        /// GetStr calls; strings that callers have already fetched and shown are not refreshed by
        /// this class.
        /// </summary>
        public static Language ProgLang { get; set; }

        /// <summary>
        /// One table row: an id with its Russian and English text. It is a value type, so
        /// Array.Find returns a copy of the matching row, or a zeroed row when nothing matches.
        /// </summary>
        private struct LANG_STR
        {
            /// <summary>
            /// The key that GetStr compares against; a zeroed row has NONE here.
            /// </summary>
            private STR_ID _id;
            /// <summary>
            /// Russian text, returned only when Language.RU is requested.
            /// </summary>
            private string _ru;
            /// <summary>
            /// English text, returned for EN and for any other Language value.
            /// </summary>
            private string _en;
            public STR_ID Id => _id;
            public LANG_STR(STR_ID id, string ru, string en) { _id = id; _ru = ru; _en = en; }
            /// <summary>
            /// Only RU selects the Russian text; every other value falls through to English. For
            /// example, GetStr(Language.EN) on the MENU_EXIT row gives "Exit", and
            /// GetStr(Language.RU) gives "Выход". On a zeroed row, both fields are null, so the
            /// result is null.
            /// </summary>
            public string GetStr(Language lang) { return (lang == Language.RU) ? _ru : _en; }

        }

        /// <summary>
        /// Array.Find scans langStr from the start and returns the first row whose Id equals id. If
        /// no row matches, it returns default(LANG_STR), whose text fields are null, so the call
        /// returns null rather than throwing. Each call is a linear scan over the whole table in
        /// the worst case. For example, GetStr(STR_ID.UNITS_PPM, Language.RU) finds the UNITS_PPM
        /// row and returns its Russian unit text.
        /// </summary>
        public static string GetStr(STR_ID id, Language lang) { return Array.Find(langStr, x => x.Id == id).GetStr(lang); }
        /// <summary>
        /// Uses whatever ProgLang holds at the moment of the call, so the same id can give
        /// different text before and after a language switch.
        /// </summary>
        public static string GetStr(STR_ID id) { return GetStr(id, ProgLang); }
    }
}
