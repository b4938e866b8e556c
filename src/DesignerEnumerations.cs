namespace Syrofen.Water.Darwin.Designer.Engine.Loader
{
    #region Design-Related Enums

    /// <summary>
    /// The group defines the pipes available for OPTIONAL replacement. 
    /// The pipes in this group are NOT currently listed in the demand scenario. 
    /// They exist as OPTIONAL PIPES inside the network so the solver can analyze their behavior 
    /// if they are added.
    /// </summary>
    public enum PipeGroupType
    {
        /// <summary>
        /// RehabGroup
        /// </summary>
        RehabGroup = 0,
        /// <summary>
        /// DesignGroup
        /// </summary>
        DesignGroup = 1
    }

    /// <summary>
    /// Hydraulic modeling friction method.
    /// </summary>
    public enum FrictionMethod
    {
        /// <summary>
        /// Darcy Weisbach
        /// </summary>
        DarcyWeisbach = 0,
        /// <summary>
        /// Hazen-Williams
        /// </summary>
        HazenWilliams = 1,
        /// <summary>
        /// Mannings
        /// </summary>
        Mannings = 2
    }

    /// <summary>
    /// Specifies the type of optimization proposed.
    /// </summary>
    /// <remarks>
    /// Minimize Cost, Maximize Benefit. Each option uses parameters appropriately.
    /// </remarks>
    public enum DesignObjectiveType
    {
        /// <summary>
        /// Minimize Cost
        /// </summary>
        MinimizeCost = 0,
        /// <summary>
        /// Maximize Benefit
        /// </summary>
        MaximizeBenefit = 1,
        /// <summary>
        /// Multi-Objective Tradeoff
        /// </summary>
        MultiObjectiveTradeoff = 2
    }

    /// <summary>
    /// Specifies Darwin's Manual, Optimized or Cost engine run types.
    /// </summary>
    public enum DesignerRunType
    {
        /// <summary>
        /// Manual
        /// </summary>
        Manual = 0,
        /// <summary>
        /// Optimized
        /// </summary>
        Optimized = 1,
        /// <summary>
        /// Cost
        /// </summary>
        Cost = 2
    }

    /// <summary>
    /// Types of benefit.
    /// </summary>
    public enum DesignBenefitType
    {
        /// <summary>
        /// Dimensionless. Does not have units.
        /// </summary>
        Dimensionless = 0,
        /// <summary>
        /// Unitized
        /// </summary>
        Unitized = 1
    }

    /// <summary>
    /// Types of groups.
    /// </summary>
    public enum OptionGroupType
    {
        /// <summary>
        /// Design Option Group
        /// </summary>
        Design = 0,
        /// <summary>
        /// Rehabilitation Option Group
        /// </summary>
        Rehab = 1
    }

    #endregion

    #region Demand Scenario Enums

    /// <summary>
    /// The type of element of a demand scenario.
    /// </summary>
    public enum DesignTargetElementType
    {
        // Manual Designer options
        /// <summary>
        /// Tank type element
        /// </summary>
        Tank = 0,
        /// <summary>
        /// Pump type element
        /// </summary>
        Pump = 2,
        /// <summary>
        /// Pressure Valve type element
        /// </summary>
        PressureValve = 3,
        /// <summary>
        /// General Purpose Valve type element
        /// </summary>
        GPV = 4,
        /// <summary>
        /// Pipe type element
        /// </summary>
        Pipe = 5,
        /// <summary>
        /// Throttle Valve type element
        /// </summary>
        TCV = 6,
        /// <summary>
        /// Flow Control Valve type element
        /// </summary>
        FCV = 7,
        /// <summary>
        /// Reservoir type element
        /// </summary>
        Reservoir = 8
    };

    /// <summary>
    /// The status of a pipe.
    /// </summary>
    public enum DesignBoundaryPipeStatus
    {
        /// <summary>
        /// Open
        /// </summary>
        Open = 0,
        /// <summary>
        /// Close
        /// </summary>
        Closed = 1
    };

    /// <summary>
    /// The attribute being set on a pump.
    /// </summary>
    public enum DesignBoundaryPumpAttributeType
    {
        /// <summary>
        /// Pump setting.
        /// </summary>
        Setting = 0,
        /// <summary>
        /// On or Off.
        /// </summary>
        Status = 1
    }

    /// <summary>
    /// On or Off status for a pump.
    /// </summary>
    public enum DesignBoundaryPumpStatus
    {
        /// <summary>
        /// Pump On
        /// </summary>
        On = 0,
        /// <summary>
        /// Pump Off
        /// </summary>
        Off = 1
    }

    /// <summary>
    /// The attribute being set on a tank, either hydraulic grade or level.
    /// </summary>
    public enum DesignBoundaryTankAttributeType
    {
        /// <summary>
        /// Hydraulic Grade
        /// </summary>
        HGL = 0,
        /// <summary>
        /// Level
        /// </summary>
        Level = 1
    }

    /// <summary>
    /// The attribute being set on a pressure valve.
    /// </summary>
    public enum DesignBoundaryPressureValveAttributeType
    {
        /// <summary>
        /// Valve setting.
        /// </summary>
        Setting = 0,

        /// <summary>
        /// Valve status.
        /// </summary>
        Status = 6
    }

    /// <summary>
    /// The status of a pressure valve.
    /// </summary>
    public enum DesignBoundaryPressureValveStatus
    {
        /// <summary>
        /// Inactive
        /// </summary>
        Inactive = 0,
        /// <summary>
        /// Closed
        /// </summary>
        Closed = 1
    }

    /// <summary>
    /// The status of a general purpose valve.
    /// </summary>
    public enum DesignBoundaryGpvStatus
    {
        /// <summary>
        /// Active
        /// </summary>
        Active = 0,
        /// <summary>
        /// Closed
        /// </summary>
        Closed = 1
    }

    /// <summary>
    /// The attribute being set on a throttle control valve.
    /// </summary>
    public enum DesignBoundaryTcvAttributeType
    {
        /// <summary>
        /// Valve setting.
        /// </summary>
        Setting = 0,
        /// <summary>
        /// Valve status.
        /// </summary>
        Status = 1
    }

    /// <summary>
    /// A flag to close or ignore a fixed override for TCV.
    /// </summary>
    public enum DesignBoundaryTcvStatus
    {
        /// <summary>
        /// Close TCV.
        /// </summary>
        Closed = 0,
        /// <summary>
        /// No effect from TCV.
        /// </summary>
        Inactive = 1
    }

    /// <summary>
    /// The attribute being set on a flow control valve.
    /// </summary>
    public enum DesignBoundaryFcvAttributeType
    {
        /// <summary>
        /// Valve setting.
        /// </summary>
        Setting = 0,
        /// <summary>
        /// Valve status.
        /// </summary>
        Status = 1
    }

    /// <summary>
    /// A flag to close or ignore a fixed override for FCV.
    /// </summary>
    public enum DesignBoundaryFcvStatus
    {
        /// <summary>
        /// Close FCV.
        /// </summary>
        Closed = 0,
        /// <summary>
        /// No effect from FCV.
        /// </summary>
        Inactive = 1
    }
    #endregion

    #region Pipe Rehabilitation Enums

    /// <summary>
    /// STRUCTURAL Functions define the structural rehabilitation of a pipe indicating
    /// its new roughness and cost based on its original diameter.
    /// STRUCTURAL &amp; HYDRAULIC Functions indicate the post-rehabilited diameter.
    /// HYDRAULIC Functions define the hydraulic rehabilitation of a pipe indicating 
    /// its new diameter based on its original diameter.
    /// </summary>
    public enum RehabFunctionType
    {
        /// <summary>
        /// DiamDiam
        /// </summary>
        DiamDiamFunction = 0,
        /// <summary>
        /// DiamRoughness
        /// </summary>
        DiamRoughnessFunction = 1,
        /// <summary>
        /// DiamCost
        /// </summary>
        DiamCostFunction = 2
    }

    #endregion
}
