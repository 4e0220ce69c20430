namespace PDM_IR_DesktopApp
{
    public enum GATEMODE
    {
        GATEMODE_INTERNAL = 0,
        GATEMODE_EXTERNAL = 1,
    }

    public enum GATESHAPE
    {
        GATESHAPE_FIXEDWIDTH = 0,
        GATESHAPE_TRIGGERWIDTH = 1,
        GATESHAPE_FREERUNNING = 2,
    }

    public enum TREDGE
    {
        TREDGE_LH = 0,
        TREDGE_HL = 1,
    }

    /// <summary>
    /// Values follow position. The first 12 use AND, OR and XOR, and the next 12 use NAND, NOR and
    /// XNOR, each over In/Aux, notIn/Aux, In/notAux and notIn/notAux in turn. For example,
    /// In_NOR_notAux = 12 + 2*3 + 1 = 19. only_notIN is 24, ahead of only_IN at 25.
    /// </summary>
    public enum TRFUNCT
    {
        In_AND_Aux = 0,
        In_OR_Aux,
        In_XOR_Aux,
        notIn_AND_Aux,
        notIn_OR_Aux,
        notIn_XOR_Aux,
        In_AND_notAux,
        In_OR_notAux,
        In_XOR_notAux,
        notIn_AND_notAux,
        notIn_OR_notAux,
        notIn_XOR_notAux,
        In_NAND_Aux,
        In_NOR_Aux,
        In_XNOR_Aux,
        notIn_NAND_Aux,
        notIn_NOR_Aux,
        notIn_XNOR_Aux,
        In_NAND_notAux,
        In_NOR_notAux,
        In_XNOR_notAux,
        notIn_NAND_notAux,
        notIn_NOR_notAux,
        notIn_XNOR_notAux,
        only_notIN,
        only_IN,
    }

    public enum HOLDOFFTYPE
    {
        /// <summary>
        /// Values are explicit and listed out of order: LEVEL is 1 and EDGE is 0.
        /// </summary>
        HOLDOFFTYPE_LEVEL = 1,
        HOLDOFFTYPE_EDGE = 0

    }

    /// <summary>
    /// A higher value means colder, so 0 is the warmest level and 3 the coldest.
    /// </summary>
    public enum TEMP_VALUES
    {
        THIGH = 0,  //25C
        TMEDIUM = 1,  //20C
        TLOW = 2, //-20C
        TLOWEST = 3  //-40C
    }

    /// <summary>
    /// Both the TTL and NIM outputs in MODULECONFIG use this enum.
    /// </summary>
    public enum OUTMODE
    {
        OUTMODE_TRIGGERGATE = 0,
        OUTMODE_PHOTONOUT = 1,
        OUTMODE_HOLDOFF = 2,
        OUTMODE_VALIDGATE = 3,
        OUTMODE_INTERNALTRIGGER = 4,
        OUTMODE_MODULESTATUS = 5
    }

    public enum COUNTERSTATUS
    {
        COUNTERSTATUS_OFF,
        COUNTERSTATUS_ON,
        COUNTERSTATUS_Continuous,
    }

    public enum COUNTER_TYPE
    {
        InternalTrigger,
        Avalanche,
        ValidGate,
        AuxIn,
        TriggerIn,
    };

    public enum RESULT
    {
        //! On success
        RESULT_OK,
        //! The VISA timeout has been reached and the mesurement is too high to be obtained
        RESULT_DATA_OUT_LIMIT_HIGH,
        //! The VISA timeout has been reached and the mesurement is too low to be obtained
        RESULT_DATA_OUT_LIMIT_LOW,
        //! Some error occurred when obtaining the data, the current message data is invalid
        RESULT_DATA_ERROR,
        //! A communication error has occurred (e.g. VISA error code)
        RESULT_ERROR_COMMUNICATION,
        RESULT_DATA_NOTCOMPATIBLE
    }

    public enum LOGIC_FUNC
    {
        AND = 0,
        OR,
        XOR,
        NAND,
        NOR,
        XNOR,
        ONLY
    }

    public enum SPAD_TYPE
    {
        /// <summary>
        /// No member is 0, so a zero-initialized value, such as default(MODULEINFO).SpadType,
        /// matches no name.
        /// </summary>
        TYPE_PLI1 = 1,
        TYPE_PLI2 = 2,
        TYPE_PELTARIA_FREE_25u = 3,
        TYPE_PELTARIA_FIBRE_SM_10u = 4,
        TYPE_PELTARIA_FIBRE_MM_25u = 5,
    }

    public enum TRIGGER_AND_NOT
    {
        TRIGGER = 0,
        NOT_TRIGGER = 1,
    }
}
