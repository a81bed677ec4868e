/*
 * Tracks where a standard-port compartment sits and how it shows: position, height, visibility and
 * whether it is the first visible one. The state is exchanged with a
 * BlockNodeStandardPortCompartmentViewData through CopyFromViewData and CopyToViewData. A setter
 * acts only on a value that differs, and then validates all properties before raising its change
 * event.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;

[ViewModel(typeof(BlockNodeStandardPortCompartmentViewData))]
public class BlockNodeStandardPortCompartmentViewModel : ValidatingViewModel, ICompartmentViewModel
{
    /// <summary>
    /// Fields default to 0, 0.0 and false until first assigned.
    /// </summary>
    private long _position;
    private double _height;
    private bool _isVisible;
    private bool _isFirstVisibleCompartment;

    #region Properties
    public long Position
    {
        get { return _position; }
        set
        {
            // The no-op on equal values prevents validation and events for assignments that change
            // nothing.
            if (_position == value) return;
            _position = value;
            Validate();
            FirePropertyChanged(nameof(Position));
        }
    }
    public double Height
    {
        get { return _height; }
        set
        {
            // Uses exact double equality. A stored NaN is never equal to a new NaN, so such an
            // assignment always goes through.
            if (_height == value) return;
            _height = value;
            Validate();
            FirePropertyChanged(nameof(Height));
        }
    }
    public bool IsVisible
    {
        get { return _isVisible; }
        set
        {
            if (_isVisible == value) return;
            _isVisible = value;
            Validate();
            FirePropertyChanged(nameof(IsVisible));
        }
    }
    public bool IsFirstVisibleCompartment
    {
        get { return _isFirstVisibleCompartment; }
        set
        {
            if (_isFirstVisibleCompartment == value) return;
            _isFirstVisibleCompartment = value;
            Validate();
            FirePropertyChanged(nameof(IsFirstVisibleCompartment));
        }
    }
    #endregion

    /// <summary>
    /// All four validators run on each change, so the error set never lags behind any property.
    /// </summary>
    protected override void Validate()
    {
        ValidatePosition();
        ValidateHeight();
        ValidateIsVisible();
        ValidateIsFirstVisibleCompartment();
    }
    private void ValidatePosition()
    {
        // The result is fixed at null, so Position never carries a message from here.
        string? result = null;
        SetValidationError(nameof(Position), result);
    }
    private void ValidateHeight()
    {
        string? result = null;
        SetValidationError(nameof(Height), result);
    }
    private void ValidateIsVisible()
    {
        string? result = null;
        SetValidationError(nameof(IsVisible), result);
    }
    private void ValidateIsFirstVisibleCompartment()
    {
        string? result = null;
        SetValidationError(nameof(IsFirstVisibleCompartment), result);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
        // Passing any other ViewData type makes this cast throw InvalidCastException.
        var castedViewData = (BlockNodeStandardPortCompartmentViewData)viewData;
        Position = castedViewData.Position;
        Height = castedViewData.Height;
        IsVisible = castedViewData.IsVisible;
        IsFirstVisibleCompartment = castedViewData.IsFirstVisibleCompartment;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
        // These assignments bypass validation and notification entirely.
        var castedViewData = (BlockNodeStandardPortCompartmentViewData)viewData;
        castedViewData.Position = Position;
        castedViewData.Height = Height;
        castedViewData.IsVisible = IsVisible;
        castedViewData.IsFirstVisibleCompartment = IsFirstVisibleCompartment;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (EntityId != null)
        {
            yield return EntityId;
        }
    }
}
