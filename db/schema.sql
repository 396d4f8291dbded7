-- The Billing tables that the bankruptcy screens read and write. Loading it again starts anew.
drop table if exists bankruptcy_discharge, line_item, bill, bankruptcy, bankruptcy_setup, resolution_code, employee;

create table employee (
  employee_id varchar(20) primary key,
  name varchar(100) not null
);

create table resolution_code (
  code varchar(20) primary key,
  description varchar(100) not null
);

create table bankruptcy_setup (
  bankruptcy_setup_key integer primary key,
  discharge_line_item_setup_key integer not null,
  discharge_reason_code varchar(20)
);

create table bankruptcy (
  bankruptcy_key serial primary key,
  account_key integer not null,
  status varchar(30) not null default 'Petitioned',
  bankruptcy_date timestamp,
  notify_date timestamp,
  accepted_date timestamp,
  bankruptcy_type varchar(20),
  bankruptcy_number varchar(20),
  initial_amount numeric(12,2) not null default 0,
  discharged_debt numeric(12,2) not null default 0,
  finalized_date timestamp,
  finalized_by varchar(20) references employee,
  resolved_date timestamp,
  resolution_by varchar(20) references employee,
  resolution_code varchar(20) references resolution_code
);

create table bill (
  bill_key serial primary key,
  account_key integer not null,
  bill_type varchar(20) not null,
  bill_number varchar(20) not null,
  bill_date timestamp not null,
  due_date timestamp not null,
  principal numeric(12,2) not null default 0,
  pr_adjustment numeric(12,2) not null default 0,
  pr_payment numeric(12,2) not null default 0,
  penalty numeric(12,2) not null default 0,
  pe_adjustment numeric(12,2) not null default 0,
  pe_payment numeric(12,2) not null default 0,
  other_charges numeric(12,2) not null default 0
);

-- An amount on an account (on a bill, or on the account itself), held in a pending state or not.
create table line_item (
  line_item_key serial primary key,
  account_key integer not null,
  bill_key integer references bill,
  line_item_setup_key integer,
  reason_code varchar(20),
  amount numeric(12,2) not null,
  pending_type varchar(20) not null default 'None',
  bankruptcy_key integer references bankruptcy
);

create table bankruptcy_discharge (
  bankruptcy_discharge_key serial primary key,
  bankruptcy_key integer not null references bankruptcy,
  discharged_amount numeric(12,2) not null,
  discharged_by varchar(20) references employee,
  discharged_date timestamp not null
);

insert into resolution_code values
  ('DENIED', 'Denied by the court'),
  ('CANCELED', 'Canceled by the customer'),
  ('APPROVED', 'Plan approved'),
  ('DISCHARGED', 'Debt discharged');
