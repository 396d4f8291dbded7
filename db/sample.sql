-- Sample data for the example: employees, the bankruptcy setup, and three accounts' bankruptcies.
insert into employee values ('E100', 'Dana Whitfield'), ('E200', 'Lee Moreno');
insert into bankruptcy_setup values (2, 7, 'BKDISCH');

-- Account 1001: petitioned (bankruptcy 1). Account 1002: granted (2). Account 1003: denied (3).
insert into bankruptcy (account_key, status, bankruptcy_date, notify_date, bankruptcy_type, bankruptcy_number, initial_amount) values
  (1001, 'Petitioned', '2026-11-02', '2026-11-05', 'CH7', 'BK-2026-11', 420.00);
insert into bankruptcy (account_key, status, bankruptcy_date, notify_date, accepted_date, bankruptcy_type, bankruptcy_number, initial_amount, discharged_debt, finalized_date, finalized_by) values
  (1002, 'Granted', '2026-09-14', '2026-09-20', '2026-10-01', 'CH13', 'BK-2026-07', 500.00, 65.00, '2026-10-01', 'E200');
insert into bankruptcy (account_key, status, bankruptcy_date, bankruptcy_type, bankruptcy_number, initial_amount, resolved_date, resolution_by, resolution_code) values
  (1003, 'Denied', '2026-08-03', 'CH7', 'BK-2026-03', 150.00, '2026-08-30', 'E200', 'DENIED');

insert into bill (account_key, bill_type, bill_number, bill_date, due_date, principal, pr_adjustment, pr_payment, penalty, pe_adjustment, pe_payment, other_charges) values
  (1002, 'WATER', 'B-5001', '2026-07-01', '2026-07-21', 320.00, -20.00, 0, 15.00, 0, 0, 5.00),
  (1002, 'WATER', 'B-5002', '2026-08-01', '2026-08-21', 250.00, 0, -50.00, 10.00, -10.00, 0, 0),
  (1002, 'SEWER', 'B-5003', '2026-08-01', '2026-08-21', 80.00, 0, 0, 0, 0, 0, 0);
insert into line_item (account_key, bill_key, amount, pending_type, bankruptcy_key) values
  (1002, 1, 300.00, 'Bankruptcy', 2),
  (1002, 2, 200.00, 'Bankruptcy', 2),
  (1002, 3, 80.00, 'None', null),
  (1001, null, 420.00, 'None', null);
-- The two discharges' adjustments, as a discharge posts them.
insert into line_item (account_key, line_item_setup_key, reason_code, amount, pending_type, bankruptcy_key) values
  (1002, 7, 'BKDISCH', -40.00, 'Bankruptcy', 2),
  (1002, 7, 'BKDISCH', -25.00, 'Bankruptcy', 2);
insert into bankruptcy_discharge (bankruptcy_key, discharged_amount, discharged_by, discharged_date) values
  (2, 40.00, 'E200', '2026-10-15'),
  (2, 25.00, 'E100', '2026-11-15');
