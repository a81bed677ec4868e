/*
 * A TextBox that shows a working-time value and classifies it against a threshold, publishing the
 * result as the State property. Changes to Threshold or DisplayValue pass through their property
 * callbacks into SetTextValue. SetTextValue classifies DisplayValue with SetConditionalState and
 * rewrites Text through the shared TimeValueConverter, except when the result is Unedited. While
 * IsEditMode is true, each text change is parsed back to a number and reclassified, so State
 * follows typing. IsProposal and OutOfInterval are only stored here.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter;
using System;
using System.Windows;
using System.Windows.Controls;
using static Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Editors.WorkingTimeStates;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Editors
{
   public class WorkingTimeDisplay : TextBox
   {
      public static readonly DependencyProperty IsEditModeProperty = DependencyProperty.Register( "IsEditMode", typeof( Boolean ), typeof( WorkingTimeDisplay ), new UIPropertyMetadata( false ) );
      /// <summary>
      /// This default is replaced at construction: with Threshold 0 and DisplayValue 0,
      /// SetTextValue sets State to Unplanned.
      /// </summary>
      public static readonly DependencyProperty StateProperty = DependencyProperty.Register( "State", typeof( WorkingTimeState ), typeof( WorkingTimeDisplay ), new UIPropertyMetadata( WorkingTimeState.Unedited ) );
      public static readonly DependencyProperty ThresholdProperty = DependencyProperty.Register( "Threshold", typeof( Double ), typeof( WorkingTimeDisplay ), new UIPropertyMetadata( 0.0, OnThresholdChanged ) );
      public static DependencyProperty DisplayValueProperty = DependencyProperty.Register( "DisplayValue", typeof( Double ), typeof( WorkingTimeDisplay ), new UIPropertyMetadata( 0.0, OnDisplayValueChanged ) );

      public static readonly DependencyProperty IsProposalProperty = DependencyProperty.Register( "IsProposal", typeof( Boolean ), typeof( WorkingTimeDisplay ), new UIPropertyMetadata( false ) );
      /// <summary>
      /// This literal stays until Threshold first changes, after which it holds the converter's
      /// formatting of the threshold.
      /// </summary>
      public static readonly DependencyProperty ProposalTextProperty = DependencyProperty.Register( "ProposalText", typeof( String ), typeof( WorkingTimeDisplay ), new UIPropertyMetadata( "00:00" ) );
      public static readonly DependencyProperty OutOfIntervalProperty = DependencyProperty.Register( "OutOfInterval", typeof( Boolean ), typeof( WorkingTimeDisplay ), new UIPropertyMetadata( false ) );

      public Boolean IsEditMode
      {
         get
         {
            return ( Boolean )GetValue( IsEditModeProperty );
         }
         set
         {
            SetValue( IsEditModeProperty, value );
         }
      }

      public Boolean IsProposal
      {
         get
         {
            return ( Boolean )GetValue( IsProposalProperty );
         }
         set
         {
            SetValue( IsProposalProperty, value );
         }
      }

      public WorkingTimeState State
      {
         get
         {
            return ( WorkingTimeState )GetValue( StateProperty );
         }
         set
         {
            SetValue( StateProperty, value );
         }
      }

      public Double Threshold
      {
         get
         {
            return ( Double )GetValue( ThresholdProperty );
         }
         set
         {
            SetValue( ThresholdProperty, value );
         }
      }

      public Double DisplayValue
      {
         get
         {
            return ( Double )GetValue( DisplayValueProperty );
         }
         set
         {
            SetValue( DisplayValueProperty, value );
         }
      }

      public String ProposalText
      {
         get
         {
            return ( String )GetValue( ProposalTextProperty );
         }
         set
         {
            SetValue( ProposalTextProperty, value );
         }
      }

      public Boolean OutOfInterval
      {
         get
         {
            return ( Boolean )GetValue( OutOfIntervalProperty );
         }
         set
         {
            SetValue( OutOfIntervalProperty, value );
         }
      }

      public WorkingTimeDisplay()
      {
         // This runs before the TextChanged subscription, so writing the initial Text does not
         // reach ReevaluteEditorState.
         SetTextValue();
         TextChanged += ReevaluteEditorState;
      }

      static WorkingTimeDisplay()
      {
         // The control looks up a default style keyed by its own type instead of using the TextBox
         // style.
         DefaultStyleKeyProperty.OverrideMetadata( typeof( WorkingTimeDisplay ), new FrameworkPropertyMetadata( typeof( WorkingTimeDisplay ) ) );
      }

      public override void OnApplyTemplate()
      {
         base.OnApplyTemplate();

         // see https://stackoverflow.com/questions/4576283/prevent-letting-drop-and-cut-and-paste-on-a-text-field for information about the code below
         DataObject.AddCopyingHandler( this, ( sender, e ) =>
         {
            // Only copies started by dragging are cancelled, so text cannot be dragged out while
            // ordinary copy still proceeds.
            if( e.IsDragDrop )
            {
               e.CancelCommand();
            }
         } );
      }

      private static void OnThresholdChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
      {
         WorkingTimeDisplay target = sender as WorkingTimeDisplay;
         if( ( target is null ) || ( e.NewValue is null ) )
         {
            return;
         }

         // The text is recomputed as well because the same DisplayValue can fall into a different
         // state under the new threshold.
         target.ProposalText = TimeValueConverter.Instance.ConvertToDisplayValue( target.Threshold );
         target.SetTextValue();
      }

      private static void OnDisplayValueChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
      {
         WorkingTimeDisplay target = sender as WorkingTimeDisplay;
         if( ( target is null ) || ( e.NewValue is null ) )
         {
            return;
         }

         target.SetTextValue();
      }

      protected void SetTextValue()
      {
         SetConditionalState( DisplayValue );

         // Unedited means a nonzero threshold with a zero value, and in that case the current Text
         // is left untouched rather than replaced by a formatted zero.
         if( State != WorkingTimeState.Unedited )
         {
            Text = TimeValueConverter.Instance.ConvertToDisplayValue( DisplayValue );
         }
      }

      protected void ReevaluteEditorState( Object sender, TextChangedEventArgs e )
      {
         WorkingTimeDisplay dispControl = sender as WorkingTimeDisplay;
         // Text changes made outside edit mode are ignored, including the Text writes from
         // SetTextValue.
         if( ( dispControl is null ) || ( !dispControl.IsEditMode ) )
         {
            return;
         }

         // Only State follows the typed text, and DisplayValue keeps its previous value.
         Double value = TimeValueConverter.Instance.ConvertFromDisplayValue( dispControl.Text );
         dispControl.SetConditionalState( value );
      }

      protected void SetConditionalState( Double enteredValue )
      {
         // The zero cases are checked first with exact equality. With Threshold 0, a value of 0 is
         // Unplanned and any other value, even a negative one, is ThresholdExceeded. A nonzero
         // threshold with value 0 is Unedited.
         if( ( Threshold == 0.0 ) && ( enteredValue == 0.0 ) )
         {
            State = WorkingTimeState.Unplanned;
            return;
         }

         if( ( Threshold != 0.0 ) && ( enteredValue == 0.0 ) )
         {
            State = WorkingTimeState.Unedited;
            return;
         }

         if( ( Threshold == 0.0 ) && ( enteredValue != 0.0 ) )
         {
            State = WorkingTimeState.ThresholdExceeded;
            return;
         }

         // For example, with Threshold 8, an entry of 6 gives diff 2 (ThresholdUnmet), 9 gives -1
         // (ThresholdExceeded), and 8 gives 0 (ThresholdMet).
         Double diff = Threshold - enteredValue;

         if( diff > 0 )
         {
            State = WorkingTimeState.ThresholdUnmet;
         }
         else if( diff < 0 )
         {
            State = WorkingTimeState.ThresholdExceeded;
         }
         else
         {
            State = WorkingTimeState.ThresholdMet;
         }
      }
   }
}
