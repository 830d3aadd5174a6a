/*
 * Builds the view models that a price-substantiation editor shows for one substantiation method: a
 * descriptive data model and a calculation model over the purchase positions.
 * CreateMethodDataModel and CreateCalculationModel each branch on the method's MethodType and pass
 * the work to a private builder. That builder reads sources, position-to-source pairs and
 * main-method marks from the PriceSubstantiation and pushes them into a new model. The shared
 * context comes from the constructor: the dictionaries handed to data models, and the holder,
 * which supplies the numeric-amount flag, the recipient id and the file path name. Drug purchase
 * and medical product calculations attach nested child calculation models that are built by the
 * same builders, all with one rounding value of 10.
 */
namespace Velvotra.Common.WPF.PriceSubstantiations.Models
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using Velvotra.Messages.Entities;

  /// <summary>
  /// Reads HasNumericAmount, RecipientId and FilePathName through the holder each time a model is
  /// built, so every model takes the holder's values as they are at build time.
  /// </summary>
  public class PriseSubstantiationMethodEditModelCreator
  {
    #region Constructors 

    /// <summary />
    public PriseSubstantiationMethodEditModelCreator(SubstantiationDictionaries dictionaries, ISubstantiationHolder holder )
    {
      // Both references are stored as given. The holder-backed properties below read from it on
      // every access, so a null holder surfaces only when one of them is used.
      Holder = holder;
      Dictionaries = dictionaries;
    }

    #endregion Constructors 

    #region Properties 

    // ReSharper disable InconsistentNaming
    /// <summary>
    /// Do not use outside this class.
    /// </summary>
    private int _drugPurchaseRounding = 10;

    /// <summary />
    public SubstantiationDictionaries Dictionaries { get; private set; }

    /// <summary />
    public ISubstantiationHolder Holder { get; private set; }

    /// <summary />
    public bool HasNumericAmount => Holder.HasNumericAmount;

    /// <summary />
    public int? RecipientId => Holder.RecipientId;

    /// <summary>
    /// Calls the holder on every read. The value is handed to each model that refers to external
    /// sources.
    /// </summary>
    public string FilePathName => Holder.GetPathTypeName();

    #endregion Properties

    #region Public Methods and Operators 

    /// <summary>
    /// Returns the descriptive model for the method, or null for any type not named below. The if
    /// blocks are independent rather than else-if, but since MethodType holds one value, at most
    /// one of them matches.
    /// </summary>
    public ISubstantiationMethodDataModel CreateMethodDataModel( SubstantiationMethod method, PriceSubstantiation priceSubstantiation )
    {
      // Stays null when no branch matches; the `is` test further down then fails, so FilePathName
      // is not set.
      ISubstantiationMethodDataModel result = null;
      if ( method.MethodType == SubstantiationMethodType.ComparableMarketPrice )
      {
        result = CreateComparableMarketPriceDateModel( method );
      }

      if ( method.MethodType == SubstantiationMethodType.DrugPurchase )
      {
        result = CreateDrugPurchaseDateModel( method );
      }

      if ( method.MethodType == SubstantiationMethodType.MedicalProductPrice)
      {
        result = CreateMedicalProductDateModel( method );
      }

      if ( method.MethodType == SubstantiationMethodType.DifferentSuppliers )
      {
        result = CreateDifferentDateModel( method, priceSubstantiation );
      }

      // In this switch ProductionCostNoisTorgov shares the single-basic-source data model, while
      // DifferentSuppliers gets its own model. The calculation switch below groups these two the
      // other way round.
      if ( method.MethodType == SubstantiationMethodType.MajorSuppliers
        || method.MethodType == SubstantiationMethodType.PrimaryAccountingData
        || method.MethodType == SubstantiationMethodType.PrimaryAccountingDataFervorUnitDose
        || method.MethodType == SubstantiationMethodType.ProductionCost
        || method.MethodType == SubstantiationMethodType.ProductionCostNoisTorgov
      )
      {
        result = CreateSingleBasicSourceDateModelDateModel( method, priceSubstantiation );
      }

      //для производных от внешних источников необходимо заполнить их свойства из контекста
      if ( result is IHasExternalReferenceSubstantiation)
        (result as IHasExternalReferenceSubstantiation).FilePathName = FilePathName;

      return result;
    }

    ///<summary>
    ///</summary>
    public ISubstantiationCalculationModel CreateCalculationModel( List<SubstantiationPositionModel> positions, SubstantiationMethod method, PriceSubstantiation priceSubstantiation )
    {
      // As in CreateMethodDataModel, a type with no branch leaves this null.
      ISubstantiationCalculationModel result = null;

      if ( method.MethodType == SubstantiationMethodType.ComparableMarketPrice )
      {
        result = CreateComparableMarketPriceCalculationModel( positions, method, priceSubstantiation );
      }

      if ( method.MethodType == SubstantiationMethodType.DrugPurchase )
      {
        result = CreateDrugPurchaseCalculationModel( positions, method, priceSubstantiation );
      }

      if ( method.MethodType == SubstantiationMethodType.MedicalProductPrice )
      {
        result = CreateMedicalProductCalculationModel( positions, method, priceSubstantiation );
      }


      // Here DifferentSuppliers uses the single-basic-source calculation, whereas its data model
      // is DifferentDateModel.
      if ( method.MethodType == SubstantiationMethodType.MajorSuppliers
        || method.MethodType == SubstantiationMethodType.PrimaryAccountingData
        || method.MethodType == SubstantiationMethodType.PrimaryAccountingDataFervorUnitDose
        || method.MethodType == SubstantiationMethodType.ProductionCost
        || method.MethodType == SubstantiationMethodType.DifferentSuppliers
      )
      {
        result = CreateSingleBasicSourceCalculationModel( positions, method, priceSubstantiation );
      }

      // ProductionCostNoisTorgov gets the same model class, built by a builder that locks editing
      // and shows every position.
      if ( method.MethodType == SubstantiationMethodType.ProductionCostNoisTorgov )
      {
        result = CreateDifferentMedicalDeviceCalculationModel( positions, method, priceSubstantiation );
      }

      return result;
    }

    #endregion Public Methods and Operators 

    #region Methods 

    /// <summary />
    private DifferentDateModel CreateDifferentDateModel( SubstantiationMethod method, PriceSubstantiation priceSubstantiation )
    {
      // Only the first LpuNeeds source for the method is used. Through ?. a null result from
      // GetSources gives a null source, which is passed to CopySubstantiationSource as is.
      var source = (priceSubstantiation.GetSources( method.Id, SubstantiationSourceType.LpuNeeds ))?.FirstOrDefault();
      var model = new DifferentDateModel();
      model.CopySubstantiationSource( source );
      model.CopySubstantiationMethod( method, Dictionaries );
      return model;
    }

    /// <summary />
    private SingleBasicSourceDateModel CreateSingleBasicSourceDateModelDateModel( SubstantiationMethod method, PriceSubstantiation priceSubstantiation )
    {
      // Same pattern as the builder above, but reads the PriceSource source type.
      var source = (priceSubstantiation.GetSources( method.Id, SubstantiationSourceType.PriceSource ))?.FirstOrDefault();
      var model = new SingleBasicSourceDateModel();
      model.CopySubstantiationSource( source );
      model.CopySubstantiationMethod( method, Dictionaries );
      return model;
    }

    /// <summary />
    private DrugPurchaseDateModel CreateDrugPurchaseDateModel( SubstantiationMethod method )
    {
      // Drug purchase, comparable-market-price and medical product data models carry no source.
      // They are filled only from the method and the dictionaries.
      var model = new DrugPurchaseDateModel();
      model.CopySubstantiationMethod( method, Dictionaries );
      return model;
    }

    /// <summary />
    private ComparableMarketPriceDateModel CreateComparableMarketPriceDateModel( SubstantiationMethod method )
    {
      var model = new ComparableMarketPriceDateModel();
      model.CopySubstantiationMethod( method, Dictionaries );
      return model;
    }

    private MedicalProductDateModel CreateMedicalProductDateModel( SubstantiationMethod method )
    {
      var model = new MedicalProductDateModel();
      model.CopySubstantiationMethod( method, Dictionaries );
      return model;
    }

    /// <summary />
    private SingleBasicSourceCalculationModel CreateSingleBasicSourceCalculationModel( List<SubstantiationPositionModel> positions, SubstantiationMethod method, PriceSubstantiation priceSubstantiation )
    {
      var model = new SingleBasicSourceCalculationModel( positions ) { HasNumericAmount = this.HasNumericAmount, AllowEditOwnPrice = method.MethodType == SubstantiationMethodType.ProductionCostNoisTorgov };

      model.AllowEditOwnPrice = true;
      // GetPositionByMethod gives the ids of positions this method covers, and
      // GetPositionByMainMethod the ids for which it is the main method. Only the first list
      // decides which positions get a row; the second sets the row's main-method flag.
      var substantiationPositionIds = priceSubstantiation.GetPositionByMethod( method.Id );
      var mainMethodPositions = priceSubstantiation.GetPositionByMainMethod( method.Id );
      var source = ( priceSubstantiation.GetSources( method.Id, SubstantiationSourceType.LpuNeeds ) ) ?. FirstOrDefault();
      // With no LpuNeeds source the pairs stay null, and the ?. chains below then set own price
      // and trade name to null for every position.
      var positionSourcePairs = source != null ? priceSubstantiation.GetPositionSourcePairs( source.Id ) : null;

      // Example: positions with ids 1, 2 and 3 and method ids {1, 3} add rows 1 and 3, leaving
      // position 2 out. Any scans the id list once per position.
      foreach ( var position in positions.Where( x => substantiationPositionIds.Any( p => p == x.Id ) ) )
      {
        model.AddPosition( position, mainMethodPositions.Contains( position.Id ) );
        // Each pair lookup is a linear FirstOrDefault and is repeated for price and trade name. If
        // several pairs share a position id, the first one wins.
        model.SetOwnPrice( position.Id, positionSourcePairs?.FirstOrDefault( p => p.PositionId == position.Id )?.Price );
        model.SetTradeName( position.Id, positionSourcePairs?.FirstOrDefault( p => p.PositionId == position.Id )?.TradeName );
      }

      return model;
    }

    /// <summary>
    /// Builds the same model class for ProductionCostNoisTorgov. It turns off own-price editing,
    /// main-method editing and changes to the position list, and includes every position rather
    /// than only those linked to the method.
    /// </summary>
    private SingleBasicSourceCalculationModel CreateDifferentMedicalDeviceCalculationModel( List<SubstantiationPositionModel> positions, SubstantiationMethod method, PriceSubstantiation priceSubstantiation )
    {
      var model = new SingleBasicSourceCalculationModel( positions ) { HasNumericAmount = this.HasNumericAmount };

      model.AllowEditOwnPrice = false;
      model.AllowEditMainMethod = false;
      model.AllowChangingPositionList = false;

      var mainMethodPositions = priceSubstantiation.GetPositionByMainMethod( method.Id );
      var source = ( priceSubstantiation.GetSources( method.Id, SubstantiationSourceType.LpuNeeds ) )?.FirstOrDefault();
      var positionSourcePairs = source != null ? priceSubstantiation.GetPositionSourcePairs( source.Id ) : null;

      // No method filter here: every passed position gets a row. The main-method flag still comes
      // from GetPositionByMainMethod.
      foreach ( var position in positions )
      {
        model.AddPosition( position, mainMethodPositions.Contains( position.Id ) );
        model.SetOwnPrice( position.Id, positionSourcePairs?.FirstOrDefault( p => p.PositionId == position.Id )?.Price );
        model.SetTradeName( position.Id, positionSourcePairs?.FirstOrDefault( p => p.PositionId == position.Id )?.TradeName );
      }

      return model;
    }

    /// <summary />
    private ISubstantiationCalculationModel CreateComparableMarketPriceCalculationModel( List<SubstantiationPositionModel> positions, SubstantiationMethod method, PriceSubstantiation priceSubstantiation, bool allowSetMainMethod=true )
    {
      // 1. Model Data
      var model = new ComparableMarketPriceCalculationModel( Dictionaries, positions ) { IsAvg = !method.CalculationType, AllowSetMainMethod = allowSetMainMethod, HasNumericAmount = HasNumericAmount, FilePathName = FilePathName };

      // 2. Model View
      var substantiationPositionIds = priceSubstantiation.GetPositionByMethod( method.Id );
      // ToArray is called without ?., unlike the other builders, so GetSources must return a
      // non-null sequence here.
      var sources = priceSubstantiation.GetSources( method.Id, SubstantiationSourceType.MedMarketsSource ).ToArray();
      var mainMethodPositions = priceSubstantiation.GetPositionByMainMethod( method.Id );
      // allowSetMainMethod defaults to true for the top-level comparable-market-price model. The
      // nested uses from drug purchase and medical product pass false, which also clears
      // AllowSetMainMethod on the model and adds all positions instead of only those linked to the
      // method. IsAvg, set above, is true whenever method.CalculationType is false.
      if ( allowSetMainMethod )
      {
        foreach ( var position in positions.Where( x => substantiationPositionIds.Any( p => p == x.Id ) ) )
        {
          model.AddPosition( position, mainMethodPositions.Contains( position.Id ) );
        }
      }
      else
      {
        foreach ( var position in positions)
        {
          model.AddPosition( position, mainMethodPositions.Contains( position.Id ) );
        }
      }

      // 3. Data fill in
      foreach ( var source in sources )
      {
        // Each MedMarketsSource becomes a source entry wrapped with the file path name. Its pairs
        // are then written into the model by position id and source id.
        model.AddSource( new SubstantiationSourceModel( source, FilePathName ) );
        var positionSourcePairs = priceSubstantiation.GetPositionSourcePairs( source.Id );
        foreach ( var positionSourcePair in positionSourcePairs )
        {
          // Price, consumables cost and maintenance cost are set per (position, source) cell,
          // taken straight from each pair.
          model.SetPrice( positionSourcePair.PositionId, positionSourcePair.SourceId, positionSourcePair.Price );
          model.SetConsumablesCost( positionSourcePair.PositionId, positionSourcePair.SourceId, positionSourcePair.ConsumablesCost );
          model.SetMaintenanceCost( positionSourcePair.PositionId, positionSourcePair.SourceId, positionSourcePair.MaintenanceCost );
        }
      }

      return model;
    }

    /// <summary>
    /// Builds the medical product calculation. It creates one row per position filled from the
    /// first DdrgDdgn source, then attaches two nested calculation models, then sets the price
    /// visibility mode.
    /// </summary>
    private ISubstantiationCalculationModel CreateMedicalProductCalculationModel( List<SubstantiationPositionModel> positions, SubstantiationMethod method, PriceSubstantiation priceSubstantiation )
    {
      // InterPriceRounding comes from the private rounding field, which is 10.
      var model = new MedicalProductCalculationModel( positions ) { InterPriceRounding = _drugPurchaseRounding, HasNumericAmount = HasNumericAmount };
      var mainMethodPositions = priceSubstantiation.GetPositionByMainMethod( method.Id );
      var source = ( priceSubstantiation.GetSources( method.Id, SubstantiationSourceType.DdrgDdgn ) )?.FirstOrDefault();
      var positionSourcePairs = source != null ? priceSubstantiation.GetPositionSourcePairs( source.Id ) : null;

      foreach ( var position in positions )
      {
        model.AddPosition( position, mainMethodPositions.Contains( position.Id ) );
        // A missing pair gives null for own price, the coefficient flag and VAT. Unlike the drug
        // purchase builder, no defaults are substituted here.
        model.SetOwnPrice( position.Id, positionSourcePairs?.FirstOrDefault( p => p.PositionId == position.Id )?.Price );
        model.SetCoefficientApplied( position.Id, positionSourcePairs?.FirstOrDefault( p => p.PositionId == position.Id )?.CoefficientApplied );
        model.SetVatCoefficient( position.Id, positionSourcePairs?.FirstOrDefault( p => p.PositionId == position.Id )?.ValueAddedTax );
        model.SetValueAddedTax( position.Id, positionSourcePairs?.FirstOrDefault( p => p.PositionId == position.Id )?.ValueAddedTax );
      }

      // Nested models are added only after every position row exists.
      foreach ( var calculationModel in CreateMedicalProductCalculationDataModel( positions, method, priceSubstantiation ) )
      {
        model.AddCalculationData( calculationModel );
      }
      // Called once the rows and the nested models are all added.
      model.SetPriceVisibilityMode();
      return model;
    }

    /// <summary>
    /// Returns two children. The first is comparable market prices over all positions with
    /// main-method setting disabled; the second is contract data. Each gets a fixed caption and a
    /// final rounding of 10.
    /// </summary>
    private List<ISubstantiationCalculationModel> CreateMedicalProductCalculationDataModel( List<SubstantiationPositionModel> positions, SubstantiationMethod method, PriceSubstantiation priceSubstantiation )
    {
      var result = new List<ISubstantiationCalculationModel>();
      var comparableMarketPriceDataModel = CreateComparableMarketPriceCalculationModel( positions, method, priceSubstantiation , false);
      comparableMarketPriceDataModel.CalculationMethodName = "Источники расчета по методу сопоставимых рыночных цен (Анализа рынка)";
      comparableMarketPriceDataModel.FinalPriceRounding = _drugPurchaseRounding;
      result.Add( comparableMarketPriceDataModel );
      var contractDataModel = CreateContractCalculationModel( positions, method, priceSubstantiation );
      contractDataModel.CalculationMethodName = "Расчет средневзвешенной цены (Расчет из собранных контрактов)";
      contractDataModel.FinalPriceRounding = _drugPurchaseRounding;
      result.Add( contractDataModel );

      return result;
    }

    /// <summary>
    /// Builds the drug purchase calculation. It applies method-level settings, reads own prices
    /// from the DdrgDdgn source and reference prices from the DdgnDdrg source, then attaches three
    /// nested models.
    /// </summary>
    private ISubstantiationCalculationModel CreateDrugPurchaseCalculationModel( List<SubstantiationPositionModel> positions, SubstantiationMethod method, PriceSubstantiation priceSubstantiation )
    {
      // WithoutPurchase, InterPriceRounding and HasNumericAmount go in through the initializer.
      // The wholesale coefficient flag, trade count and repeat trade flag go in through setters.
      var model = new DrugPurchaseCalculationModel( positions ) { WithoutPurchase = method.WithoutPurchase, InterPriceRounding = _drugPurchaseRounding, HasNumericAmount = HasNumericAmount };
      model.SetWithoutWholesaleCoefficient( method.WithoutWholesaleCoefficient );
      model.SetTradeCount( method.TradeCount );
      model.SetRepeatTrade( method.RepeatTrade );
      var mainMethodPositions = priceSubstantiation.GetPositionByMainMethod( method.Id );

      var sourceMethodOwn = ( priceSubstantiation.GetSources( method.Id, SubstantiationSourceType.DdrgDdgn ) )?.FirstOrDefault();
      var positionSourcePairsMethodOwn = sourceMethodOwn != null ? priceSubstantiation.GetPositionSourcePairs( sourceMethodOwn.Id ) : null;

      foreach ( var position in positions )
      {
        model.AddPosition( position, mainMethodPositions.Contains( position.Id ) );
        model.SetOwnPrice( position.Id, positionSourcePairsMethodOwn?.FirstOrDefault( p => p.PositionId == position.Id )?.Price );
        model.SetWholesaleCoefficient( position.Id, positionSourcePairsMethodOwn?.FirstOrDefault( p => p.PositionId == position.Id )?.Coefficient );
        // When a position has no pair, VAT falls back to PriceSubstantiation.DefaultValueAddedTax
        // and the coefficient flag to false. Own price and wholesale coefficient stay null.
        model.SetValueAddedTax( position.Id, positionSourcePairsMethodOwn?.FirstOrDefault( p => p.PositionId == position.Id )?.ValueAddedTax ?? PriceSubstantiation.DefaultValueAddedTax );
        model.SetCoefficientApplied( position.Id, positionSourcePairsMethodOwn?.FirstOrDefault( p => p.PositionId == position.Id )?.CoefficientApplied ?? false );
      }

      // The reference-price source is looked up separately, so either source may be absent without
      // affecting the other.
      var sourceMethodRef = ( priceSubstantiation.GetSources( method.Id, SubstantiationSourceType.DdgnDdrg ) )?.FirstOrDefault();
      var positionSourcePairsMethodRef = sourceMethodRef != null ? priceSubstantiation.GetPositionSourcePairs( sourceMethodRef.Id ) : null;
      foreach ( var position in positions )
      {
        model.SetReferencePrices( position.Id, positionSourcePairsMethodRef?.FirstOrDefault( p => p.PositionId == position.Id )?.Price );
      }

      // These are the same nested children that CreateMethodCalculationDataModel returns for
      // DrugPurchase.
      foreach ( var calculationModel in CreateDrugPurchaseCalculationDataModel( positions, method, priceSubstantiation ) )
      {
        model.AddCalculationData( calculationModel );
      }
      model.SetPriceVisibilityMode();
      return model;
    }

    /// <summary>
    /// Builds the Jnvlp child model: one row per position, own price from the first PrimAccounting
    /// source, and the matching Jnvlp items attached to each row.
    /// </summary>
    private MultipleJnvlpCalculationModel CreateJnvlpCalculationModel( List<SubstantiationPositionModel> positions, SubstantiationMethod method, PriceSubstantiation priceSubstantiation )
    {
      var model = new MultipleJnvlpCalculationModel() { HasNumericAmount = HasNumericAmount };

      // 2. Model View
      var sources = priceSubstantiation.GetSources( method.Id, SubstantiationSourceType.PrimAccounting )?.ToArray();
      // A null GetSources result becomes a null source here, and the own prices below are then
      // null.
      var source = sources?.FirstOrDefault();
      var positionSourcePairs = source != null ? priceSubstantiation.GetPositionSourcePairs( source.Id ) : null;

      // Fetched once and filtered per position by SourcePositionId. If GetJnvlpItems returns null,
      // ?. hands each row null instead of a list.
      var jnvlpItems = priceSubstantiation.GetJnvlpItems();
      foreach ( var position in positions )
      {
        // AddPosition here returns the row object, which receives its items directly.
        var row = model.AddPosition( position );
        model.SetOwnPrice( position.Id, positionSourcePairs?.FirstOrDefault( p => p.PositionId == position.Id )?.Price );

        // 3. Data fill in
        row.AddJnvlpItems( jnvlpItems?.Where( p => p.SourcePositionId == position.Id ).ToList() );
      }
      return model;
    }

    /// <summary>
    /// Builds the contract child model in the same shape. Own price comes from the first
    /// SuppliersIp source, and each row gets the contract positions whose SourcePositionId equals
    /// the position id.
    /// </summary>
    private ContractCalculationModel CreateContractCalculationModel( List<SubstantiationPositionModel> positions, SubstantiationMethod method, PriceSubstantiation priceSubstantiation )
    {
      // RecipientId comes from the holder and ReportDate from the method.
      var model = new ContractCalculationModel() { HasNumericAmount = HasNumericAmount, RecipientId = RecipientId, ReportDate = method.ReportDate };

      // 2. Model View
      var sources = priceSubstantiation.GetSources( method.Id, SubstantiationSourceType.SuppliersIp )?.ToArray();
      var source = sources?.FirstOrDefault();
      var positionSourcePairs = source != null ? priceSubstantiation.GetPositionSourcePairs( source.Id ) : null;

      // As with the Jnvlp items, a null list leads ?. to hand each row null.
      var contractPositions = priceSubstantiation.GetContractPositions();
      foreach ( var position in positions )
      {
        // The returned row receives its contract positions; the own price is set on the model by
        // position id.
        var row = model.AddPosition( position );
        model.SetOwnPrice( position.Id, positionSourcePairs?.FirstOrDefault( p => p.PositionId == position.Id )?.Price );

        // 3. Data fill in
        row.AddContractPositions( contractPositions?.Where( p => p.SourcePositionId == position.Id ) ?. ToList() );
      }
      return model;
    }

    /// <summary />
    public List<ISubstantiationCalculationModel> CreateMethodCalculationDataModel( List<SubstantiationPositionModel> positions, SubstantiationMethod method, PriceSubstantiation priceSubstantiation )
    {
      // Public entry for the nested models alone. Only DrugPurchase produces any; every other type
      // gets an empty list, not null.
      var result = new List<ISubstantiationCalculationModel>();
      if ( method.MethodType == SubstantiationMethodType.DrugPurchase )
      {
        result = CreateDrugPurchaseCalculationDataModel( positions, method, priceSubstantiation );
      }
      return result;
    }

    /// <summary>
    /// Returns three children in a fixed order: comparable market prices, contracts, then Jnvlp
    /// data. Each gets its caption and a final rounding of 10.
    /// </summary>
    private List<ISubstantiationCalculationModel> CreateDrugPurchaseCalculationDataModel( List<SubstantiationPositionModel> positions, SubstantiationMethod method, PriceSubstantiation priceSubstantiation )
    {
      var result = new List<ISubstantiationCalculationModel>();
      // Passing false widens this child to all positions and disables main-method setting on it.
      var comparableMarketPriceDataModel = CreateComparableMarketPriceCalculationModel( positions, method, priceSubstantiation, false );
      comparableMarketPriceDataModel.CalculationMethodName = "Источники расчета по методу сопоставимых рыночных цен (III. Расчет из метода соп.рын.цен)";
      comparableMarketPriceDataModel.FinalPriceRounding = _drugPurchaseRounding;
      result.Add( comparableMarketPriceDataModel );
      var contractDataModel = CreateContractCalculationModel( positions, method, priceSubstantiation );
      contractDataModel.CalculationMethodName = "Расчет средневзвешенной цены (IV. Расчет из собранных контрактов)";
      contractDataModel.FinalPriceRounding = _drugPurchaseRounding;
      result.Add( contractDataModel );
      // The Jnvlp child appears only under drug purchase; the medical product builder stops after
      // contracts.
      var jnvlpCalculationModel = CreateJnvlpCalculationModel( positions, method, priceSubstantiation );
      jnvlpCalculationModel.CalculationMethodName = "Данные по ЖВ (V. Предельная отпускная цена, без НДС за ед)";
      jnvlpCalculationModel.FinalPriceRounding = _drugPurchaseRounding;
      result.Add( jnvlpCalculationModel );

      return result;
    }
    #endregion Methods
  }
}
